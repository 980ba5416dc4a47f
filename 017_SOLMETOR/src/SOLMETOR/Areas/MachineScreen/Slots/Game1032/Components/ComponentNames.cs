/*
 * Component name keys that the Fruitnado reel systems use to look up shaking, after-braking
 * interpolation and blur-suppression indices.
 */
namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032.Components
{
   public  class ComponentNames
    {
        public static readonly string AfterBrakingInterpolate = "AfterBrakingInterpolate";
        public static readonly string AfterBrakingShaking = "AfterBrakingShaking";
        public static readonly string DisableBlur = "DisableBlur";       
       
    }
}
