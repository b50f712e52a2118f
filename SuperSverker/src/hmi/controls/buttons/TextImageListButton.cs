/*
 * A press button that shows one of several images, each paired with its own text content. The
 * constructor copies the item list, initializes the base with the first image and sizes the
 * control to it. SetImage switches IndexShown, re-initializes the base with the new image and
 * swaps the single "TEXT" entry in Contents. Mouse down puts the button in the Down state; mouse
 * up returns it to Up and then raises button_event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using SuperSverker.logic;
using SuperSverker.hmi;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.controls.buttons;
namespace SuperSverker.hmi.controls.buttons
{
    public class TextImageListButton : BaseImageButton
    {
        /// <summary>
        /// Per-state record held by the button. It shares the TextContent object it was given, so
        /// editing that object changes what this state shows.
        /// </summary>
        private class TextImageContainerItem
        {
            public TextImageContainerItem(String name,TextContent textContent)
            {
                this.imageName = name;
                this.textContent = textContent;
            }
            public String imageName;
            public Image image;
            public TextContent textContent;
        }

        /// <summary>
        /// Description a caller passes to the constructor. CreateItem can build one.
        /// </summary>
        public class TextImageItem
        {
            public TextImageItem(string name,TextContent content)
            {
                imageName = name;
                textContent = content;
            }
            public string imageName;
            public TextContent textContent;

        }

        List<TextImageContainerItem> textImageItems = new List<TextImageContainerItem>();

        public delegate void SelectionActionEventHandler(TextImageListButton sender);

        TextContent m_TextContent;
        /// <summary>
        /// Font reads and writes the shown item's text content, so setting it affects only the
        /// current state.
        /// </summary>
        public override Font Font { get { return m_TextContent.Font; } set { m_TextContent.Font = value; } }
        public override string Text { get { return m_TextContent.Text; } set
        {
            // With CommonText set, every state's content gets the value; otherwise only the
            // content at IndexShown does.
            if (this.CommonText)
                foreach (var t in textImageItems)
                    t.textContent.Text = value;
            else
                this.textImageItems[IndexShown].textContent.Text = value;
            // m_TextContent is the shown item's own TextContent object, so this repeats the write
            // for that item.
            m_TextContent.Text = value;
            Invalidate();
        } }

        /// <summary>
        /// if text should be equal for all states
        /// </summary>
        public bool CommonText { get; set; }

        #region events
        public event SelectionActionEventHandler button_event;
        #endregion events

        /// <summary>
        /// Builds a fresh instance on each call: two states, Up labelled Inactive and Down labelled
        /// Active, starting in Up.
        /// </summary>
        public static ButtonInformation DefaultButtonInformation()
        {
            ButtonInformation tempInformation = new ButtonInformation();
            tempInformation.StartState = ButtonState.Up;
            tempInformation.StateText = new Dictionary<ButtonState, string>();
            tempInformation.StateText.Add(ButtonState.Up, "Inactive");
            tempInformation.StateText.Add(ButtonState.Down, "Active");
            tempInformation.Drawer = ButtonInformation.UppDownDisabled;
            return tempInformation;
        }


        /// <summary>
        /// True maps to Down and false to Up.
        /// </summary>
        public bool Selected
        {
            get
            {
                return State == ButtonState.Down;
            }
            set
            {
                State = value ? ButtonState.Down : ButtonState.Up;
            }
        }

        /// <summary>
        /// Text starts empty. The brush uses the given colour and the font is bold Tahoma 14.
        /// </summary>
        public static TextImageItem CreateItem(string name, System.Drawing.Color color)
        {
            return new TextImageItem(name,new TextContent(){Text="",Brush=new SolidBrush(color),
                Font=new Font("Tahoma", 14, FontStyle.Bold)});
        }



        /// <summary>
        /// TextImageItems must hold at least one item: index 0 supplies the first image and text,
        /// and an empty list throws at that access.
        /// </summary>
        public TextImageListButton(List<TextImageItem> TextImageItems) 
            {
            this.IndexShown = 0;
            this.CommonText = false;
            this.textImageItems.Clear();
            foreach (var t in TextImageItems)
                this.textImageItems.Add(new TextImageContainerItem(t.imageName, t.textContent));
            base.Initialize(DefaultButtonInformation(), TextImageItems[0].imageName);
            // Height and Width are taken from ButtonImage after Initialize. SetImage does not
            // resize, so later images are shown at this size.
            Height = this.ButtonImage.Height;
            Width = this.ButtonImage.Width;
            m_TextContent = TextImageItems[0].textContent;
            // Contents holds exactly one "TEXT" entry; SetImage clears Contents before adding the
            // new one.
            Contents.Add("TEXT", m_TextContent);
        }

        public int IndexShown { get; set; }

        public void SetImage(string name)
        {
            int index;
            // FindIndex returns the first matching item, so with duplicate names the earlier one
            // always wins. It returns -1 when no item matches, and an unknown name changes
            // nothing.
            index=this.textImageItems.FindIndex(e => e.imageName == name);
            if (index>=0) //if found and index not already shown
                {
                // Choosing the index already shown skips re-initialization and the repaint.
                if(index!=this.IndexShown)
                {
                    this.IndexShown = index;
                    base.Initialize(DefaultButtonInformation(), name);
                    m_TextContent = this.textImageItems[index].textContent;
                    Contents.Clear();
                    Contents.Add("TEXT", m_TextContent);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// An index at or beyond Count does nothing. The switch goes through SetImage(name), so if
        /// two items share a name, the first of them is shown.
        /// </summary>
        public void SetImage(int index)
        {
            if (this.textImageItems.Count>index)
                if (index != this.IndexShown)
                    SetImage(this.textImageItems[index].imageName);
        }



        /// <summary>
        /// State returns to Up before the base handler runs, and button_event fires afterwards, so
        /// listeners see Selected as false.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.Selected = false;
            base.OnMouseUp(e);
            if (button_event != null)
            {
                this.button_event(this);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Down is set before the base handler runs, so the base sees the pressed state.
            this.Selected = true;
            base.OnMouseDown(e);
        }

           
    }
}
