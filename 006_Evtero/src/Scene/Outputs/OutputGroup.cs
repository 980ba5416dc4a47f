/*
 * Passes one value to several outputs, calling SetData on each in the order the constructor
 * received them.
 */
namespace Evtero.Scene.Outputs
{
	public class OutputGroup<T> : IOutput<T>
	{
		private readonly IOutput<T>[] _outputs;


		public OutputGroup(params IOutput<T>[] outputs)
		{
			_outputs = outputs;
		}


		public void SetData(T data)
		{
			for (int i = 0; i < _outputs.Length; ++i)
			{
				_outputs[i].SetData(data);
			}
		}
	}
}
