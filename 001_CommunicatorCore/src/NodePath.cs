/*
 * Identifies a scene node by a list of byte child indexes from the top. WithStep returns a new,
 * one-step-longer path and leaves the original unchanged, and ToString joins the steps with
 * commas, e.g. "0,2".
 */
using System;

namespace Communicator.Core
{
    public class NodePath
    {
        public NodePath()
        {
            Steps = new byte[] {};
        }

        public byte[] Steps { get; set; }

        public NodePath WithStep(int index)
        {
            var newSteps = new byte[Steps.Length+1];
            Array.Copy(Steps, newSteps, Steps.Length);
            newSteps[newSteps.Length-1] = (byte) index;
            return new NodePath
            {
                Steps = newSteps
            };
        }


        public override string ToString()
        {
            return string.Join(",",Steps);
        }
    }
}
