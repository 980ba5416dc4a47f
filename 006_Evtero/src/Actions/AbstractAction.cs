/*
 * Base of the action framework: a caller runs Begin, then calls Step with each frame's time until
 * it returns true, or calls End to stop early. Step scales the frame time by TimeScale, adds it to
 * the elapsed total and hands both values to the subclass Update, which decides when the action is
 * complete.
 */
using System;
using System.Collections.Generic;

namespace Evtero.Actions
{
	public abstract class AbstractAction
	{
		public static readonly IReadOnlyList <AbstractAction> EmptyActionList = new AbstractAction[0];

		/// <summary>
		/// Starts true, so Step does nothing until Begin is called. Step and End both check it, so
		/// Done fires once per run.
		/// </summary>
		bool _isDone = true;

		float _elapsed;

		public float TimeScale;

		protected AbstractAction()
		{
			TimeScale = 1.0f;
		}

		public float ElapsedTime
		{
			get { return _elapsed; }
		}

		public event Action Beginning;

		public event Action Done;

		public bool Step(float time)
		{
			if(_isDone)
			{
				return true;
			}
			// With TimeScale 0.5 and a frame time of 16, elapsed grows by 8.
			_elapsed += time * TimeScale;
			if(Update(_elapsed, time * TimeScale))
			{
				_isDone = true;
				if(Done != null)
				{
					Done();
				}
				return true;
			}
			return false;
		}

		protected abstract bool Update(float elapsedtime, float lastupdatetime);

		public virtual void Begin()
		{
			_elapsed = 0.0f;
			_isDone = false;
			if(Beginning != null)
			{
				Beginning();
			}
		}

		public virtual void End()
		{
			if(!_isDone)
			{
				_isDone = true;
				if(Done != null)
				{
					Done();
				}
			}
		}

		public bool IsDone
		{
			get { return _isDone; }
		}

		public virtual IReadOnlyList <AbstractAction> GetInnerActions()
		{
			return EmptyActionList;
		}
	}
}
