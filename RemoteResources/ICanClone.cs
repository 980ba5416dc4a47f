namespace RemoteResources
{
    public interface ICanClone<T>
    {
        T Clone();
    }
}
