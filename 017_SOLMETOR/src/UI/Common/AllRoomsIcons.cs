namespace UI.Common
{
    using System;

    using SOLMETOR.Resources.Core;

    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;

    using SF.Common.UI;

    /// <summary>
    /// AllRoomsIcons class
    /// </summary>
    [SceneResource(Path = "UI/Common/sceneAllRoomsIcons.object")]
    public class AllRoomsIcons : UIControl
    {
        /// <summary>
        /// _room4Btn field
        /// </summary>
        private Button _room4Btn;

        /// <summary>
        /// Room4Command field
        /// </summary>
        public Action Room4Command;

        /// <summary>
        /// _room0Btn field
        /// </summary>
        private Button _room0Btn;

        /// <summary>
        /// Room0Command field
        /// </summary>
        public Action Room0Command;

        /// <summary>
        /// _room1Btn field
        /// </summary>
        private Button _room1Btn;

        /// <summary>
        /// Room1Command field
        /// </summary>
        public Action Room1Command;

        /// <summary>
        /// _room2Btn field
        /// </summary>
        private Button _room2Btn;

        /// <summary>
        /// Room2Command field
        /// </summary>
        public Action Room2Command;

        /// <summary>
        /// _room3Btn field
        /// </summary>
        private Button _room3Btn;

        /// <summary>
        /// Room3Command field
        /// </summary>
        public Action Room3Command;

        /// <summary>
        /// _room5Btn field
        /// </summary>
        private Button _room5Btn;

        /// <summary>
        /// Room5Command field
        /// </summary>
        public Action Room5Command;

        /// <summary>
        /// _room6Btn field
        /// </summary>
        private Button _room6Btn;

        /// <summary>
        /// Room6Command field
        /// </summary>
        public Action Room6Command;

        /// <summary>
        /// Initializes a new instance of the  AllRoomsIcons class
        /// </summary>
        /// <param name="rootSceneObject"> rootSceneObject parameter</param>
        /// <param name="contentManager"> contentManager parameter</param>
        public AllRoomsIcons(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        /// <inheritdoc/>
        protected override void InitializeComponents()
        {
            // Room buttons are looked up in the order 4, 0, 1, 2, 3, 5, 6; the order has no
            // effect, since each lookup and handler stands alone.
            this._room4Btn = this._sceneObject.FindById<Button>("Room4Btn");
            // Each handler reads its own command field when clicked, so an unassigned room does
            // nothing.
            this._room4Btn.Clicked += () =>
                {
                    if (this.Room4Command != null)
                    {
                        this.Room4Command();
                    }
                };
            // Room 0 follows the same pattern: look up the button, then attach a null-checked
            // handler.
            this._room0Btn = this._sceneObject.FindById<Button>("Room0Btn");
            this._room0Btn.Clicked += () =>
                {
                    if (this.Room0Command != null)
                    {
                        this.Room0Command();
                    }
                };
            this._room1Btn = this._sceneObject.FindById<Button>("Room1Btn");
            this._room1Btn.Clicked += () =>
                {
                    if (this.Room1Command != null)
                    {
                        this.Room1Command();
                    }
                };
            this._room2Btn = this._sceneObject.FindById<Button>("Room2Btn");
            this._room2Btn.Clicked += () =>
                {
                    if (this.Room2Command != null)
                    {
                        this.Room2Command();
                    }
                };
            this._room3Btn = this._sceneObject.FindById<Button>("Room3Btn");
            this._room3Btn.Clicked += () =>
                {
                    if (this.Room3Command != null)
                    {
                        this.Room3Command();
                    }
                };
            this._room5Btn = this._sceneObject.FindById<Button>("Room5Btn");
            this._room5Btn.Clicked += () =>
                {
                    if (this.Room5Command != null)
                    {
                        this.Room5Command();
                    }
                };
            // Room 6 is the last button wired before base initialization.
            this._room6Btn = this._sceneObject.FindById<Button>("Room6Btn");
            this._room6Btn.Clicked += () =>
                {
                    if (this.Room6Command != null)
                    {
                        this.Room6Command();
                    }
                };

            // Base initialization runs only after all seven buttons are wired.
            base.InitializeComponents();
        }

        /// <summary>
        /// Send event to _room4Btn
        /// </summary>
        public void Room4Btn_Up()
        {
            // Each room has three events, "up", "dis" and "active", and each must exist in that
            // button's state machine.
            this._room4Btn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _room4Btn
        /// </summary>
        public void Room4Btn_Dis()
        {
            this._room4Btn.StateMachine.SendEvent(new ParamEvent<string>(@"dis"));
        }

        /// <summary>
        /// Send event to _room4Btn
        /// </summary>
        public void Room4Btn_Active()
        {
            // "active" is a separate state from "up"; sending it to one room does not reset the
            // others, so the caller must update each room itself.
            this._room4Btn.StateMachine.SendEvent(new ParamEvent<string>(@"active"));
        }

        /// <summary>
        /// Send event to _room0Btn
        /// </summary>
        public void Room0Btn_Up()
        {
            this._room0Btn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _room0Btn
        /// </summary>
        public void Room0Btn_Dis()
        {
            this._room0Btn.StateMachine.SendEvent(new ParamEvent<string>(@"dis"));
        }

        /// <summary>
        /// Send event to _room0Btn
        /// </summary>
        public void Room0Btn_Active()
        {
            // Room 0 takes the same three events as the other rooms.
            this._room0Btn.StateMachine.SendEvent(new ParamEvent<string>(@"active"));
        }

        /// <summary>
        /// Send event to _room1Btn
        /// </summary>
        public void Room1Btn_Up()
        {
            this._room1Btn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _room1Btn
        /// </summary>
        public void Room1Btn_Dis()
        {
            this._room1Btn.StateMachine.SendEvent(new ParamEvent<string>(@"dis"));
        }

        /// <summary>
        /// Send event to _room1Btn
        /// </summary>
        public void Room1Btn_Active()
        {
            this._room1Btn.StateMachine.SendEvent(new ParamEvent<string>(@"active"));
        }

        /// <summary>
        /// Send event to _room2Btn
        /// </summary>
        public void Room2Btn_Up()
        {
            this._room2Btn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _room2Btn
        /// </summary>
        public void Room2Btn_Dis()
        {
            this._room2Btn.StateMachine.SendEvent(new ParamEvent<string>(@"dis"));
        }

        /// <summary>
        /// Send event to _room2Btn
        /// </summary>
        public void Room2Btn_Active()
        {
            this._room2Btn.StateMachine.SendEvent(new ParamEvent<string>(@"active"));
        }

        /// <summary>
        /// Send event to _room3Btn
        /// </summary>
        public void Room3Btn_Up()
        {
            this._room3Btn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _room3Btn
        /// </summary>
        public void Room3Btn_Dis()
        {
            this._room3Btn.StateMachine.SendEvent(new ParamEvent<string>(@"dis"));
        }

        /// <summary>
        /// Send event to _room3Btn
        /// </summary>
        public void Room3Btn_Active()
        {
            this._room3Btn.StateMachine.SendEvent(new ParamEvent<string>(@"active"));
        }

        /// <summary>
        /// Send event to _room5Btn
        /// </summary>
        public void Room5Btn_Up()
        {
            this._room5Btn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _room5Btn
        /// </summary>
        public void Room5Btn_Dis()
        {
            this._room5Btn.StateMachine.SendEvent(new ParamEvent<string>(@"dis"));
        }

        /// <summary>
        /// Send event to _room5Btn
        /// </summary>
        public void Room5Btn_Active()
        {
            this._room5Btn.StateMachine.SendEvent(new ParamEvent<string>(@"active"));
        }

        /// <summary>
        /// Send event to _room6Btn
        /// </summary>
        public void Room6Btn_Up()
        {
            this._room6Btn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _room6Btn
        /// </summary>
        public void Room6Btn_Dis()
        {
            this._room6Btn.StateMachine.SendEvent(new ParamEvent<string>(@"dis"));
        }

        /// <summary>
        /// Send event to _room6Btn
        /// </summary>
        public void Room6Btn_Active()
        {
            this._room6Btn.StateMachine.SendEvent(new ParamEvent<string>(@"active"));
        }
    }
}
