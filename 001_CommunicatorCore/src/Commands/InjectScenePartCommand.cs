/*
 * Command to inject zipped scene data at a node path in a named scene a number of times, tagged
 * with an Injection record.
 */
using System;

using Communicator.Core.Responses;
using Communicator.Core.Selectors;

namespace Communicator.Core.Commands
{
    public class InjectScenePartCommand
    {
        /// <summary>
        /// Leaves every property null or zero.
        /// </summary>
        public InjectScenePartCommand()
        { }

        public InjectScenePartCommand(
            byte[] zipData,
            NodePath path, 
            string sceneName,
            int numberOfTimes,
            string description)
        {
            // A new Guid is made on each call, so Ids stay distinct even for identical arguments.
            Entity = new Injection
                         {
                             Id = Guid.NewGuid(), 
                             Title = description
                         };
            ZipData = zipData;
            Selector = new NodeSelectorByPath(path);
            SceneName = sceneName;
            Times = numberOfTimes;
        }

        public Injection Entity { get; set; }

        public byte[] ZipData { get; set; }

        public string SceneName { get; set; }

        public NodeSelector Selector { get; set; }
        public int Times { get; set; }
    }
}
