/*
 * Builds a single-line text box from an optional background sprite, a label for the typed text, a
 * hint label and an NGUI UIInput with a box collider. Both constructors create these children in
 * order, with depths counted up from the parent's next free depth, and register OnUpdate to show
 * or hide the hint. The LocalScal setter later resizes the sprite, realigns both labels and
 * rebuilds the collider. The text, Font and Password accessors forward to the UIInput, giving null
 * or false when it is absent.
 */
using UnityEngine;

namespace CYDATO
{
	public class FUIInput : FUIBase
	{
		private FUISprite sprite;
		private UIInput inputCom;
		private BoxCollider mboxCollider;
		private FUILabel label;
        /// <summary>
        /// Set by the constructors before the hint label exists, so the setter below pushes a new
        /// value to that label only once it has been made.
        /// </summary>
        private string mDefauleText = "";
        private FUILabel defaultTextLabel;

		public FUILabel Label
		{
			get { return label; }
		}

        public FUILabel DefauleTextLabel
        {
            get { return defaultTextLabel; }
        }

        public string DefaultText
        { 
            get{return mDefauleText;}
            set
            {
                mDefauleText = value;
                if (defaultTextLabel != null)
                {
                    defaultTextLabel.text = mDefauleText;
                }
            }
        }

		public UIFont Font
		{
			get { if (inputCom != null) return inputCom.label.font; else return null; }
			set { if (inputCom != null) inputCom.label.font = value; }
		}

		public UIInput InputComponent
		{
			get { if (inputCom == null) return null; else return inputCom; }
		}

		public FUISprite Sprite
		{
			get { return sprite; }
		}

		public BoxCollider BoxColliderEx
		{
			get { return mboxCollider; }
		}

		private Vector2 getLabelPos()
		{
			// The text starts 3 units in from the left edge, as the box is centred on its origin.
			return new Vector2(-localScal.x / 2 + 3, 0);
		}

		private int getLabelWidth()
		{
			// The text width leaves 3 units at each side; a 200 wide box gives 194.
			return Mathf.RoundToInt(localScal.x - 6);
		}

		public override Vector3 LocalScal
		{
			get
			{
				return localScal;
			}
			set
			{
				localScal = value;

				if (sprite != null)
				{
					sprite.LocalScal = localScal;
				}
				if (inputCom != null && label != null)
				{
					label.MaxWidth = getLabelWidth();
					// Both labels share one anchor; a 200 wide box puts them at x = -100 + 3 =
					// -97.
					label.LocalPosition = defaultTextLabel.LocalPosition = getLabelPos();
				}
				// The collider is made again on every resize so its size follows the new box.
				UnityEngine.Object.DestroyImmediate(mboxCollider);
				mboxCollider = AddCollider();
				mboxCollider.size = localScal;
			}
		}


		public string text
		{
			// Reads the UIInput's text, not the label, so the hint text never appears here.
			get { if (inputCom == null) return null; else return inputCom.text; }
			set { if (inputCom != null) inputCom.text = value; }
		}

		public bool Password
		{
			get { if (inputCom != null) return inputCom.isPassword; else return false; }
			set { if (inputCom != null) inputCom.isPassword = value; }
		}

		private void init(GameObject parent, int backSpriteId, int fontId, string initText = "You can type here...")
		{
			// Depth is taken before this object is added, so the background gets it, the typed
			// label depth + 1 and the hint depth + 2, drawing the hint above the text.
			int depth = NGUITools.CalculateNextDepth(parent);
			gameObj = FUITool.AddEmptyObject(parent, "new input");
			this.mDefauleText = initText;

			sprite = FUISprite.Create(gameObj, backSpriteId);
			sprite.Depth = depth;
			// The box size comes from the sprite, so the label position and width below match the
			// background.
			localScal = sprite.LocalScal;

			label = new FUILabel(gameObj, "", fontId);
			label.Depth = depth + 1;

			defaultTextLabel = new FUILabel(gameObj, mDefauleText, fontId);
			defaultTextLabel.Depth = depth + 2;
			

			Vector2 v = getLabelPos();
			label.LocalPosition = defaultTextLabel.LocalPosition = v;

			label.Label.lineWidth = getLabelWidth();
			label.Label.multiLine = false;
			label.Label.supportEncoding = false;

			// The hint label is not handed to UIInput, so typed text only ever goes to the main
			// label.
			inputCom = this.AddComponent<UIInput>();
			inputCom.label = label.Label;
			// UIInput is given the label's current colour as its active colour, so the text keeps
			// its colour while it is edited.
			inputCom.activeColor = label.color;
			mboxCollider = AddCollider();

			((IFOnUpdate)AddEvent(FEventType.OnUpdate, OnUpdate)).Times = 0.1f;
		}

        void OnUpdate(object ReceiveObj, object Arguments, object backArg)
        {
            // Skips polling once the label or its transform is gone.
            if (label == null || label.transform == null)
                return;

			// Polled every 0.1 seconds from the update event; the hint shows only while the typed
			// text is empty.
			if (label.Label.text == "" || label.Label.text==null)
            {
                // The Active checks mean the hint is switched only when its state really changes,
                // not on every poll.
                if (!defaultTextLabel.Active)
                {
                    defaultTextLabel.Active = true;
                }
                
            }
            else
            {
                if (defaultTextLabel.Active)
                {
                    defaultTextLabel.Active = false;
                }
            }
        }
		public FUIInput(GameObject parent, int backSpriteId, int fontId, string initText = "You can type here...")
		{
			this.init(parent, backSpriteId, fontId, initText);
		}

        /// <summary>
        /// No background sprite here, so the size comes from inputSize and the text colour is left
        /// as UIInput sets it.
        /// </summary>
        public FUIInput(GameObject parent, int fontId, Vector3 inputSize, string initText = "You can type here...")
        {
            int depth = NGUITools.CalculateNextDepth(parent);
            gameObj = FUITool.AddEmptyObject(parent, "new input");
            this.mDefauleText = initText;

            label = new FUILabel(gameObj, "", fontId);
            label.Depth = depth;

            // This must come before getLabelPos and getLabelWidth, which read localScal to place
            // and size the labels.
            localScal = inputSize;

            defaultTextLabel = new FUILabel(gameObj, mDefauleText, fontId);
            // The hint again sits two steps above the base depth, so it is drawn above the typed
            // label.
            defaultTextLabel.Depth = depth + 2;
            

            Vector2 v = getLabelPos();
            label.LocalPosition = defaultTextLabel.LocalPosition = v;

            label.Label.lineWidth = getLabelWidth();
            label.Label.multiLine = false;
            label.Label.supportEncoding = false;

            inputCom = this.AddComponent<UIInput>();
            inputCom.label = label.Label;

            mboxCollider = AddCollider();
            // With no sprite to measure, the collider is sized straight from inputSize.
            mboxCollider.size = inputSize;

            ((IFOnUpdate)AddEvent(FEventType.OnUpdate, OnUpdate)).Times = 0.1f;
        }
	}

}
