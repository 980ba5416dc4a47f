/*
 * Binds a service panel scene. InitializeComponents resolves five buttons, four check boxes and
 * four text objects under the root, and forwards each button's clicks to its own public command
 * delegate. It then looks up the BtnName label inside every button and check box. It finishes by
 * creating a ServicePopupContentModel bound to this control, before base initialization runs. The
 * model exposes eight strings, each kept in the base Model under a braced key, and this class
 * defines no state-machine methods.
 */
namespace debug.Popups {
    using System;
    using System.Linq;
    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;
    using SF.Common.UI;
    using SOLMETOR.Resources.Core;

    /*SceneModelStart*/[SceneResource("debug/Popups/sceneServicePopupContent.object", ScreenConstructor.ByResource/*choice from scene resources start*/)]/*SceneModelEnd*/
    public class ServicePopupContent: UIControl {
        /*GenDeclareStart*/
        private Button _megaBonusBtn;
        /// <summary>
        /// Each of the five command delegates is read when its button is clicked, so callers can
        /// assign them after initialization. Any delegate left null makes its button's click do
        /// nothing.
        /// </summary>
        public Action MegabonusCommand;
        private Button _lottoBtn;
        public Action LottoCommand;
        /// <summary>
        /// This button field is named _boom, matching the scene id Boom, and its label field is
        /// _boomBtnName.
        /// </summary>
        private Button _boom;
        public Action BoomCommand;
        private Button _testBtn;
        public Action TestCommand;
        private Button _sendLogsBtn;
        public Action SendlogsCommand;
        /// <summary>
        /// The four check boxes get no Clicked handler or command here. Only the buttons forward
        /// clicks.
        /// </summary>
        private CheckBox _slowResponseCheckbox;
        private CheckBox _paymentFailedCheckbox2;
        private CheckBox _paymentFailedCheckbox1;
        private CheckBox _logsCheckbox;
        private BitmapTextSceneObject _paymentsTxt2;
        private BitmapTextSceneObject _paymentsTxt1;
        private BitmapTextSceneObject _slowResponseLineTxt;
        private BitmapTextSceneObject _logsTxt;
                private BitmapTextSceneObject _megaBonusBtnBtnName;
                private BitmapTextSceneObject _lottoBtnBtnName;
                private BitmapTextSceneObject _boomBtnName;
                private BitmapTextSceneObject _testBtnBtnName;
                private BitmapTextSceneObject _sendLogsBtnBtnName;
                private BitmapTextSceneObject _slowResponseCheckboxBtnName;
                private BitmapTextSceneObject _paymentFailedCheckbox2BtnName;
                private BitmapTextSceneObject _paymentFailedCheckbox1BtnName;
                private BitmapTextSceneObject _logsCheckboxBtnName;

        /*DataModelStart*/
        public ServicePopupContentModel DataModel;

        /*DataModelEnd*/
        /*GenDeclareEnd*/

        public ServicePopupContent(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager) {
            /*CtorStart*//*CtorEnd*/
        }
        //==============================================
        protected override void InitializeComponents() {
            /*GenInitSceneStart*/
            _megaBonusBtn    = _sceneObject .FindById<Button>("MegaBonusBtn"               );
            // Each handler is added with +=, so each run of InitializeComponents on the same
            // button adds one more handler, and a click then calls MegabonusCommand once per
            // handler.
            _megaBonusBtn.Clicked += () => {
                if (MegabonusCommand != null) MegabonusCommand();
            };
            _lottoBtn        = _sceneObject .FindById<Button>("LottoBtn"                   );
            _lottoBtn.Clicked += () => {
                if (LottoCommand != null) LottoCommand();
            };
            _boom            = _sceneObject .FindById<Button>("Boom"                       );
            _boom.Clicked += () => {
                if (BoomCommand != null) BoomCommand();
            };
            _testBtn         = _sceneObject .FindById<Button>("TestBtn"                    );
            _testBtn.Clicked += () => {
                if (TestCommand != null) TestCommand();
            };
            _sendLogsBtn     = _sceneObject .FindById<Button>("SendLogsBtn"                );
            _sendLogsBtn.Clicked += () => {
                if (SendlogsCommand != null) SendlogsCommand();
            };
            // These check box and text lookups all start from the root scene object, like the
            // button lookups above.
            _slowResponseCheckbox = _sceneObject.FindById<CheckBox>("SlowResponseCheckbox");
            _paymentFailedCheckbox2 = _sceneObject.FindById<CheckBox>("PaymentFailedCheckbox2");
            _paymentFailedCheckbox1 = _sceneObject.FindById<CheckBox>("PaymentFailedCheckbox1");
            _logsCheckbox    = _sceneObject .FindById<CheckBox>("LogsCheckbox"             );
            _paymentsTxt2    = _sceneObject .FindById<BitmapTextSceneObject>("PaymentsTxt2");
            _paymentsTxt1    = _sceneObject .FindById<BitmapTextSceneObject>("PaymentsTxt1");
            _slowResponseLineTxt = _sceneObject.FindById<BitmapTextSceneObject>("SlowResponseLineTxt");
            _logsTxt         = _sceneObject .FindById<BitmapTextSceneObject>("LogsTxt"     );
            // Every button and check box contains a child called BtnName, so each of these lookups
            // starts from its own widget to reach that widget's label. They must run after the
            // widgets themselves are resolved.
            _megaBonusBtnBtnName = _megaBonusBtn .FindById<BitmapTextSceneObject>("BtnName");
            _lottoBtnBtnName = _lottoBtn     .FindById<BitmapTextSceneObject>("BtnName"    );
            _boomBtnName     = _boom         .FindById<BitmapTextSceneObject>("BtnName"    );
            _testBtnBtnName  = _testBtn      .FindById<BitmapTextSceneObject>("BtnName"    );
            _sendLogsBtnBtnName = _sendLogsBtn.FindById<BitmapTextSceneObject>("BtnName"   );
            _slowResponseCheckboxBtnName = _slowResponseCheckbox.FindById<BitmapTextSceneObject>("BtnName");
            _paymentFailedCheckbox2BtnName = _paymentFailedCheckbox2.FindById<BitmapTextSceneObject>("BtnName");
            _paymentFailedCheckbox1BtnName = _paymentFailedCheckbox1.FindById<BitmapTextSceneObject>("BtnName");
            _logsCheckboxBtnName = _logsCheckbox .FindById<BitmapTextSceneObject>("BtnName");

            /*DataModelInitStart*/
            DataModel = new ServicePopupContentModel(this);

            /*DataModelInitEnd*/
            /*GenInitSceneEnd*/
            /*InitEnd*/

            base.InitializeComponents();
        }
        /*FuncStart*//*FuncEnd*/
        public class ServicePopupContentModel: Model
        {
        /*GenDModelStart*/
        	public string PaymentsTxt2
        	{
        		// Like every property below, this keeps no field. Get and Set on the base Model
        		// use PaymentsTxt2Key, so any read or write through that key on this model sees
        		// the same value.
        		get { return Get(PaymentsTxt2Key); }
        		set { Set(PaymentsTxt2Key, value); }
        	}
        	public string PaymentsTxt1
        	{
        		get { return Get(PaymentsTxt1Key); }
        		set { Set(PaymentsTxt1Key, value); }
        	}
        	public string SlowResponseLineTxt
        	{
        		get { return Get(SlowResponseLineTxtKey); }
        		set { Set(SlowResponseLineTxtKey, value); }
        	}
        	/// <summary>
        	/// The five name properties pair with the five buttons. No property here covers the
        	/// check box labels or LogsTxt.
        	/// </summary>
        	public string MegaBonusBtnName
        	{
        		get { return Get(MegaBonusBtnNameKey); }
        		set { Set(MegaBonusBtnNameKey, value); }
        	}
        	public string LottoBtnName
        	{
        		get { return Get(LottoBtnNameKey); }
        		set { Set(LottoBtnNameKey, value); }
        	}
        	public string BoomBtnName
        	{
        		get { return Get(BoomBtnNameKey); }
        		set { Set(BoomBtnNameKey, value); }
        	}
        	public string TestBtnName
        	{
        		get { return Get(TestBtnNameKey); }
        		set { Set(TestBtnNameKey, value); }
        	}
        	public string SendLogsBtnName
        	{
        		get { return Get(SendLogsBtnNameKey); }
        		set { Set(SendLogsBtnNameKey, value); }
        	}

        	/// <summary>
        	/// The keys are static readonly strings shared by every instance. Changing a key string
        	/// changes which stored entry its property reaches, so Get and Set for that property
        	/// keep working only because both use the same field.
        	/// </summary>
        	private static readonly string PaymentsTxt2Key = "{PaymentsTxt2}";
        	private static readonly string PaymentsTxt1Key = "{PaymentsTxt1}";
        	private static readonly string SlowResponseLineTxtKey = "{SlowResponseLineTxt}";
        	private static readonly string MegaBonusBtnNameKey = "{MegaBonusBtnName}";
        	private static readonly string LottoBtnNameKey = "{LottoBtnName}";
        	private static readonly string BoomBtnNameKey = "{BoomBtnName}";
        	private static readonly string TestBtnNameKey = "{TestBtnName}";
        	private static readonly string SendLogsBtnNameKey = "{SendLogsBtnName}";
        /*GenDModelEnd*/
            public ServicePopupContentModel(ServicePopupContent sceneObject) : base(sceneObject)
            {
            }
            /*DModelFuncStart*//*DModelFuncEnd*/
        }
    }
}
