using System;

namespace SF.Common.UI
{
    /// <summary>
    /// Names the scene file a control is built from; "@" in the path stands for the aspect ratio.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SceneResourceAttribute : Attribute
    {
        public SceneResourceAttribute()
        {
        }

        public SceneResourceAttribute(string path, ScreenConstructor screenConstructor = ScreenConstructor.Default)
        {
            Path = path;
            ScreenConstructor = screenConstructor;
        }

        public string Path { get; set; }

        public ScreenConstructor ScreenConstructor { get; set; }

        public string SceneObjectResourcePath => Path;
    }
}
