/*
 * Flag bits that choose what a game hierarchy request includes, a helper that tests them, and the
 * command that carries them. The command's filter defaults to every bit.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Communicator.Core.Commands
{
    [Flags]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum IncludeFilter
    {
        Scenes = 0x1,
        States = 0x2,
        Actions = 0x4,
        ComponentAll = Scenes | States | Actions,
        VisibilityActual = 0x8,
        PropertyBasic = 0x10,
        PropertyExtra = 0x20, 
        PropertyAll = PropertyBasic | PropertyExtra,
        Recursive = 0x40,
        All = ComponentAll | VisibilityActual | PropertyAll | Recursive,
        VisibleUiElements = VisibilityActual,
        AllProperties = PropertyAll,
        FSMStructure = States,
        FSMActions = Actions,
        Children = Recursive
    }

    public static class FilterExtention
    {
        public static bool Is(this IncludeFilter filter, IncludeFilter value)
        {
            // True only when every bit of value is set. For example, PropertyBasic.Is(PropertyAll)
            // computes 0x10 & 0x30 = 0x10, which is not 0x30, so it returns false. Passing 0
            // always gives true.
            return (filter & value) == value;
        }
    }

    public class GetGameHierarchyCommand
    {
        public GetGameHierarchyCommand()
        {
            Filter = IncludeFilter.All;
        }

        public IncludeFilter Filter { get; set; }
    }
}
