/*
 * Shows a like prompt and turns the user's choice into a LikeUsResult. LikeUsPopup closes itself
 * with Close or Like when the scene's commands fire, and it exposes the state of the already-liked
 * checkbox. ShowLikeUsPopupCommand creates the scene and shows it. It then reads the checkbox,
 * disposes the popup unless cancelled, and maps the outcome.
 */
using System.Threading;
using System.Threading.Tasks;
using Core;
using Ext.Popups.LikeUs;
using SF.Common;
using SF.Common.UI;
using BRITEVEX.Shared;

namespace SOLMETOR.Areas.LikeUs
{
	public class LikeUsPopup : Popup<LikeUsResult>
	{
		private LikeUs_ _popup;

		public LikeUsPopup(LikeUs_ rootSceneObject) : base(rootSceneObject, rootSceneObject.ContentManager)
		{
			_popup = rootSceneObject;

			_popup.CloseCommand += () => DoClose(LikeUsResult.Close);
			_popup.LikeCommand += () => DoClose(LikeUsResult.Like);
		}

		public bool AlreadyLikedChecked
		{
			get { return _popup.AlreadyLikedCheckBox.Down; }
		}
	}

	public class ShowLikeUsPopupCommand : CommandBase
	{
		private readonly UIFactory _uiFactory;


		public ShowLikeUsPopupCommand(UIFactory uiFactory)
		{
			_uiFactory = uiFactory;
		}

		public async Task<OperationResult<LikeUsResult>> Execute(IViewContext viewContext, CancellationToken cancellationToken)
		{
			if (cancellationToken.IsCancellationRequested)
			{
				return new OperationResult<LikeUsResult>(LikeUsResult.Close);
			}

			var _popup = _uiFactory.CreateAndInitialize<LikeUs_>();

			var popup = new LikeUsPopup(_popup);

			var result = await viewContext.Show(popup, cancellationToken);

			// The checkbox state is captured here, before the popup is disposed below.
			var alreadyLiked = popup.AlreadyLikedChecked;

			if (!cancellationToken.IsCancellationRequested)
			{
				popup.Dispose();
			}

			// Like takes priority over the checkbox. A completed close with the box ticked becomes
			// AlreadyLiked, and a show that did not complete yields Close.
			if (result.IsCompleted)
			{
				if (result.Result == LikeUsResult.Like)
				{
					return new OperationResult<LikeUsResult>(LikeUsResult.Like);
				}

				return alreadyLiked
					? new OperationResult<LikeUsResult>(LikeUsResult.AlreadyLiked)
					: new OperationResult<LikeUsResult>(LikeUsResult.Close);
			}

			return new OperationResult<LikeUsResult>(LikeUsResult.Close);
		}
	}
}
