/*
 * Keeps the panels disabled at the end of a spin whose response still carries respins. Handle
 * records whether RespinCount is positive before passing on to the base handler, and EnablePanels
 * runs the base logic only when it is not. The flag is set first so any EnablePanels call made
 * during base handling sees this response.
 */
using SOLMETOR.Areas.Machine.Components;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1024
{
    class WildWildWInsEndSpinHandlerComponent : EndSpinCompositeEventHandlerComponent
    {
        private bool _respinExist;

        public WildWildWInsEndSpinHandlerComponent(ComponentFactory componentContext, MachinesEventAggregator eventAggregator, Evtero.Game game)
            : base(componentContext, eventAggregator, game)
        {
        }

        #region Overrides of EndSpinCompositeEventHandlerComponent

        protected override void Handle(SpinResponseEx current, SpinResponseEx previous)
        {
            _respinExist = current.RespinCount > 0;
            base.Handle(current, previous);
        }

        protected override void EnablePanels()
        {
            if (!_respinExist)
                base.EnablePanels();
        }

        #endregion
    }
}
