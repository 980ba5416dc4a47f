/*
 * Holds one callback given to Init and runs it on each Execute call, doing nothing until one is
 * set.
 */
using System;

namespace SOLMETOR.LobbyScreen
{
    using SF.Common;

    public class UpdateLobbyCommand : CommandBase
    {
        private Action _act;
        public void Init(Action action)
        { 
            _act = action;
        }

        public void Execute()
        {
            if(_act != null)
            {
                _act();
            }
        }
    }
}
