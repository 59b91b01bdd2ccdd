/*
 * Pooled modal and non-modal message dialogs. init must run first, to set the parent and the pool
 * that create borrows from. create sets the text, size, buttons and overlay, registers modal
 * dialogs as currentDialog, and slides them in. close slides a dialog out and then calls destroy,
 * which resets its click forwarders and returns it to the pool. handleBack lets a back action
 * close the current modal dialog.
 */
using Assets.Code.Utils;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using com.beltelor.LORVARELLib.Components;
using System;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Screens
{
    public class Dialog : MonoBehaviour
    {
        public float animationDuration = 0.4f;

        /// <summary>
        /// Shared by every dialog and set only by init.
        /// </summary>
        private static Transform defaultParent;
        private static GameObjectPool<Dialog> pool;
        /// <summary>
        /// Only dialogs created without instantiateSeparately become current, and close and destroy
        /// clear it again.
        /// </summary>
        public static Dialog currentDialog;

        public Text text;

        public GameObject closeButton;
        public GameObject button1;
        public GameObject button2;

        public GameObject overlay;

        public Sprite greenSprite;
        public Sprite orangeSprite;

        public Color greenColor;
        public Color orangeColor;

        public enum ButtonColor { GREEN, ORANGE }

        public InputField input;

        [NonSerialized]
        public bool useAnimation;

        /// <summary>
        /// Returns true when a dialog consumed the back action, and false when none was open.
        /// </summary>
        public static bool handleBack()
        {
            if (currentDialog != null)
            {
                currentDialog.close();
                return true;
            }
            else return false;
        }

        public static void init(Dialog prefab, Transform defaultParent)
        {
            Dialog.defaultParent = defaultParent;
            // Pool instances come from the prefab, and one callback clears the input text so a
            // reused dialog does not show old input.
            Dialog.pool = new GameObjectPool<Dialog>("Dialog pool", 
                () => UnityEngine.Object.Instantiate(prefab), 
                dialog => dialog.input.text = "", dialog => { });
        }

        /// <summary>
        /// This should be used for infromation that is important but just for reading, e.x 'video backup file saved'. 
        /// </summary>
        public static Dialog createShortInfo(string text, float height = 200)
        {
            // There is no corner close button; the single orange Close button closes the dialog
            // because closeOnAnyButton defaults to true.
            return create(text, "Close", ButtonColor.ORANGE, closeButton: false, width: 600, height: height);
        }

        public static Dialog create(string text, string button1Text = null, ButtonColor button1Color = ButtonColor.ORANGE,
            string button2Text = null, ButtonColor button2Color = ButtonColor.GREEN, bool closeButton = true, bool instantiateSeparately = false,
            bool useInput = false,
            float width = 600, float height = 350, bool closeOnAnyButton = true)
        {
            // A borrowed dialog may be a reused instance, so every visual setting below is
            // assigned on each call.
            Dialog dialog = pool.borrow();

            dialog.transform.SetParent(defaultParent, false);

            RectTransform rTransform = dialog.GetComponent<RectTransform>();

            rTransform.sizeDelta = new Vector2(width, height);
            rTransform.anchoredPosition = Vector3.zero;
            dialog.text.text = text;
            dialog.closeButton.SetActive(closeButton);
            // Separate dialogs get no overlay and no slide animation, and are not made current, so
            // back does not close them.
            dialog.overlay.SetActive(!instantiateSeparately);
            dialog.input.gameObject.SetActive(useInput);
            if (useInput) dialog.placeHolder.text = "Enter text...";
            // A null button text hides that button.
            dialog.setupButton(dialog.button1, button1Text, button1Color, closeOnAnyButton);
            dialog.setupButton(dialog.button2, button2Text, button2Color, closeOnAnyButton);
            dialog.onClose.subscribe(_ => dialog.close());
            dialog.useAnimation = !instantiateSeparately;
            if (!instantiateSeparately) currentDialog = dialog;
            dialog.show();

            return dialog;
        }

        public com.beltelor.LORVARELLib.Reactive.IObservable<Unit> onClose
        {
            get { return closeButton.uiClick(); }
        }

        public com.beltelor.LORVARELLib.Reactive.IObservable<Unit> onButton1
        {
            get { return button1.uiClick(); }
        }

        public com.beltelor.LORVARELLib.Reactive.IObservable<Unit> onButton2
        {
            get { return button2.uiClick(); }
        }

        public enum Button { CLOSE, BUTTON1, BUTTON2 }

        public com.beltelor.LORVARELLib.Reactive.IObservable<Button> onButton
        {
            get
            {
                // Each read builds a new subject with fresh subscriptions, which maps whichever
                // button is clicked to its enum value.
                var s = new Subject<Button>();
                onClose.subscribe(_ => s.push(Button.CLOSE));
                onButton1.subscribe(_ => s.push(Button.BUTTON1));
                onButton2.subscribe(_ => s.push(Button.BUTTON2));
                return s;
            }
        }

        public Text placeHolder
        {
            get { return input.placeholder.GetComponent<Text>(); }
        }

        public void setupButton(GameObject button, string text, ButtonColor color, bool subscribeClose)
        {
            if (text == null)
            {
                button.SetActive(false);
            } else
            {
                button.SetActive(true);
                var btext = button.GetComponentInChildren<Text>();
                btext.text = text;
                btext.color = (color == ButtonColor.GREEN) ? greenColor : orangeColor;
                button.GetComponent<Image>().sprite = (color == ButtonColor.GREEN) ? greenSprite : orangeSprite;
                // Clicking such a button closes the dialog, in addition to whatever the caller
                // subscribes.
                if (subscribeClose) button.uiClick().subscribe(_ => close());
            }
        }

        public void show()
        {
            if (useAnimation)
            {
                // From() makes the dialog start 1000 units above its place and slide into it.
                // SetUpdate(true) runs the tween on unscaled time, so it still plays while the
                // game is paused.
                transform
                    .DOLocalMoveY(1000, animationDuration)
                    .From()
                    .SetUpdate(true);
            }
        }

        public void close()
        {
            // The overlay is hidden at once, so the screen behind is usable during the slide-out,
            // and back no longer reaches this dialog.
            if (currentDialog == this) currentDialog = null;
            overlay.SetActive(false);
            if (useAnimation)
            {
                // Slides out downward on unscaled time, and returns the dialog to the pool only
                // when the tween completes.
                transform
                    .DOLocalMoveY(-1000, animationDuration)
                    .SetUpdate(true)
                    .OnComplete(destroy);
            }
            else
            {
                destroy();
            }
        }

        public void destroy()
        {
            // Cleared here too, because destroy can be called directly without close.
            if (currentDialog == this) currentDialog = null;
            foreach (var clickableObj in GetComponentsInChildren<UIClickForwarder>())
            {
                // Each click forwarder in the dialog is reset before the dialog goes back to the
                // pool, where a later create subscribes new handlers.
                clickableObj.reset();
            }
            pool.release(this);
        }
    }
}
