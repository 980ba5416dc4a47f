using Core.Settings;
using Core.Controllers.Game.Events;
using Core.Controllers.Infra.Events;
using Core.Datasets;
using Core.Utils;
using SOLMETOR.Settings;
using SOLMETOR.Utils;
using SOLMETOR.Views.UI.Web;
using SOLMETOR.Context;
using SOLMETOR.SDK.Application;
using SOLMETOR.Views.UI.Meta;
using BRITEVEX.Shared.Common.Attributes;

namespace SOLMETOR.Controllers.Game { 
    /// <summary>
    /// Adds no members; it only gives the same data its own event type.
    /// </summary>
    public class FastSwitchGameEvent : ProcessFastSwitchGameEvent {
     
    }
}
