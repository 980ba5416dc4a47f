namespace Evtero.Graphics.States
{
    public abstract class ProjectionState
    {
        public readonly ProjectionDescription Description;

        protected ProjectionState(ProjectionDescription description)
        {
            Description = description;
        }
    }
}
