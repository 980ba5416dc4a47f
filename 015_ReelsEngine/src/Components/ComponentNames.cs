/*
 * Defines the string keys under which entity components are registered and looked up. Systems
 * resolve each key to an Index once in their constructors, then read or write components through
 * that index.
 */
namespace ReelsEngine.Components
{
    public class ComponentNames
    {
        public static readonly string Velocity = "Velocity";
        public static readonly string Position = "Position";
        public static readonly string ReelIndex = "ReelIndex";
        public static readonly string LineIndex = "LineIndex";
        public static readonly string DrawableIndex = "DrawableIndex";
        public static readonly string FinalPosition = "FinalPosition";
        public static readonly string PositionInReel = "PositionInReel";
        public static readonly string RelocatedFlag = "RelocatedFlag";
        public static readonly string AccelerationInterpolate = "AccelerationInterpolate";
        public static readonly string BrakingInterpolate = "BrakingInterpolate";
        public static readonly string BrakingCalculationInfo = "BrakingCalculationInfo";
        public static readonly string BeforeStarting = "BeforeStarting";
        public static readonly string AfterBraking = "AfterBraking";
        public static readonly string ProcessAnimation = "ProcessAnimation";
        public static readonly string DrawAnimation = "DrawAnimation";
        public static readonly string EnumerationIndex = "EnumerationIndex";
        /// <summary>
        /// The key's text is CalculationReady, not the member name, so code that filters on this
        /// component and later removes it by name must use this same member for both.
        /// </summary>
        public static readonly string CalculationReadyFlag = "CalculationReady";
        public static readonly string Visible = "Visible";
        public static readonly string FinalEnumerationIndex = "FinalEnumerationIndex";
        public static readonly string MaxVelocity = "MaxVelocity";
        public static readonly string Cached = "Cached";
    }
}
