/*
 * Declares an empty class with no members or behaviour.
 */
namespace SOLMETOR.Areas.MachineScreen.Slots.Game1049
{
    class GargantuwinIconModelComponent
    {
    }
}
