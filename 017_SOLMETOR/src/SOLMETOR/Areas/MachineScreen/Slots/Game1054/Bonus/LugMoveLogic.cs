/*
 * Turns a rotating sector's angle into a lug deflection angle and raises OnClick when the lug
 * snaps back. Update takes each new sector angle. Inside the start-to-finish range it sets Angle
 * linearly, and outside the range it sets Angle to zero.
 */
using System;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1054.Bonus
{
    internal class LugMoveLogic
    {
        private float _lugMaxAngle;
        private float _lugSectorStartAngle;
        private float _lugSectorFinishAngle;
        private float _prevAngle;

        public float Angle { get; private set; }

        public event Action OnClick;

        public LugMoveLogic(float lugMaxAngle, float lugSectorStartAngle, float lugSectorFinishAngle)
        {
            _lugMaxAngle = lugMaxAngle;
            _lugSectorStartAngle = lugSectorStartAngle;
            _lugSectorFinishAngle = lugSectorFinishAngle;

            _prevAngle = 0f;
        }

        public void Update(float sectorAngle)
        {
            if (Math.Abs(sectorAngle) >= Math.Abs(_lugSectorStartAngle) &&
                Math.Abs(sectorAngle) <= Math.Abs(_lugSectorFinishAngle))
            {
                // Example: max 30, start 10, finish 20 gives k = 3, and a sector angle of 15 gives
                // Angle = 3 × 5 × -1 = -15.
                var k = _lugMaxAngle / (_lugSectorFinishAngle - _lugSectorStartAngle);

                Angle = k * Math.Abs(sectorAngle - _lugSectorStartAngle) * (-1); 
            }
            else
            {
                Angle = 0f;
            }

            // Fires on the step where Angle goes from nonzero to zero, which happens when the
            // sector leaves the range or lands exactly on the start angle.
            if (_prevAngle != 0f && Angle == 0f)
            {
                OnClick?.Invoke();
            }

            _prevAngle = Angle;
        }
    }
}
