// Stand-in for Obout's commercial ComboBox control, which no package registry serves. It holds
// only the members that the panel uses: a text box with a <datalist> of its items. On a postback
// it takes the typed text, raises LoadingItems so the page fills Items, selects the item whose
// text equals that text (else none), and raises TextChanged and SelectedIndexChanged when the
// text or the selection changed.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.ComboBox
{
    public class ComboBoxItem
    {
        public ComboBoxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }
        public string Value { get; set; }
    }

    public class ComboBoxLoadingItemsEventArgs : EventArgs
    {
        public ComboBoxLoadingItemsEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    public class ComboBoxItemEventArgs : EventArgs
    {
        public ComboBoxItemEventArgs(ComboBoxItem item)
        {
            Item = item;
        }

        public ComboBoxItem Item { get; private set; }
    }

    public delegate void ComboBoxLoadingItemsEventHandler(object sender, ComboBoxLoadingItemsEventArgs e);
    public delegate void ComboBoxItemEventHandler(object sender, ComboBoxItemEventArgs e);

    public class ComboBox : WebControl, IPostBackDataHandler
    {
        private readonly List<ComboBoxItem> items = new List<ComboBoxItem>();
        private bool textChanged;
        private bool selectionChanged;

        public event ComboBoxLoadingItemsEventHandler LoadingItems;
        public event ComboBoxItemEventHandler SelectedIndexChanged;
        public event EventHandler TextChanged;

        public List<ComboBoxItem> Items
        {
            get { return items; }
        }

        private string Text
        {
            get { return (string)ViewState["Text"] ?? ""; }
            set { ViewState["Text"] = value; }
        }

        public int SelectedIndex { get; set; } = -1;

        public string SelectedValue
        {
            get { return SelectedIndex == -1 ? "" : items[SelectedIndex].Value; }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string text = postCollection[postDataKey] ?? "";
            string previousValue = (string)ViewState["SelectedValue"] ?? "";
            textChanged = text != Text;
            Text = text;

            if (LoadingItems != null)
                LoadingItems(this, new ComboBoxLoadingItemsEventArgs(text));
            SelectedIndex = items.FindIndex(item => item.Text == text);
            selectionChanged = SelectedValue != previousValue;
            return textChanged || selectionChanged;
        }

        public void RaisePostDataChangedEvent()
        {
            if (textChanged && TextChanged != null)
                TextChanged(this, EventArgs.Empty);
            if (selectionChanged && SelectedIndexChanged != null)
                SelectedIndexChanged(this, new ComboBoxItemEventArgs(SelectedIndex == -1 ? null : items[SelectedIndex]));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ViewState["SelectedValue"] = SelectedValue;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string listId = ClientID + "_items";
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            writer.AddAttribute("list", listId);
            writer.AddAttribute("autocomplete", "off");
            AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Id, listId);
            writer.RenderBeginTag("datalist");
            foreach (ComboBoxItem item in items)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Value, item.Text);
                writer.RenderBeginTag("option");
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }
}
