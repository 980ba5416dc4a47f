/*
 * Data for selection lists: a named config-URL entry and a generic wrapper adding a selected flag.
 */
namespace BRITEVEX.Arena.Dev.UI
{
    public class SelectItemModel
    {
        public string Name { get; set; }
        public string ConfigUrl { get; set; }
    }

    public class Selectable<T>
    {
        public Selectable(T data)
        {
            Data = data;
        }

        public bool IsSelected { get; set; }

        public T Data { get; set; }
    }
}
