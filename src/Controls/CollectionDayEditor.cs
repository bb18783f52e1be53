using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiriDor.Calendar.Controls
{
    /// <summary>
    /// Dialog over a DayCollections: the list of days on the left, and on the right a property grid
    /// that edits the selected DateDay in place. Add and Remove change EditValue at once, so Cancel
    /// does not take them back.
    /// </summary>
    public class CollectionDayEditor : Form
    {
        private readonly Container components = null;
        private Button ButtonRemove;
        private SplitContainer SplitContainer1;
        private IndexListBox ListBoxItems;
        private Button addButton;
        private PropertyGrid PropertyGridItem;
        private Button ButtonOk;

        private Button ButtonCancel;
        private FormDateDayEditor FDateDay;
        private Types.DayCollections editValueCollections;

        public CollectionDayEditor() => InitializeComponent();

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
                // FDateDay is created on demand and never joins components, so it must be disposed
                // here.
                if (disposing) FDateDay?.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
            ButtonRemove = new Button();
            SplitContainer1 = new SplitContainer();
            ListBoxItems = new IndexListBox();
            addButton = new Button();
            ButtonOk = new Button();
            ButtonCancel = new Button();
            PropertyGridItem = new PropertyGrid();
            ((System.ComponentModel.ISupportInitialize)SplitContainer1).BeginInit();
            SplitContainer1.Panel1.SuspendLayout();
            SplitContainer1.Panel2.SuspendLayout();
            SplitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // ButtonRemove
            // 
            ButtonRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ButtonRemove.Location = new Point(127, 298);
            ButtonRemove.Name = "ButtonRemove";
            ButtonRemove.Size = new Size(125, 23);
            ButtonRemove.TabIndex = 0;
            ButtonRemove.Text = "Удалить";
            ButtonRemove.UseVisualStyleBackColor = true;
            ButtonRemove.Click += ButtonRemove_Click;
            // 
            // SplitContainer1
            // 
            SplitContainer1.Dock = DockStyle.Fill;
            SplitContainer1.Location = new Point(0, 0);
            SplitContainer1.Name = "SplitContainer1";
            // 
            // SplitContainer1.Panel1
            // 
            SplitContainer1.Panel1.Controls.Add(ListBoxItems);
            SplitContainer1.Panel1.Controls.Add(addButton);
            SplitContainer1.Panel1.Controls.Add(ButtonRemove);
            SplitContainer1.Panel1MinSize = 255;
            // 
            // SplitContainer1.Panel2
            // 
            SplitContainer1.Panel2.Controls.Add(ButtonOk);
            SplitContainer1.Panel2.Controls.Add(ButtonCancel);
            SplitContainer1.Panel2.Controls.Add(PropertyGridItem);
            SplitContainer1.Size = new Size(534, 326);
            SplitContainer1.SplitterDistance = 255;
            SplitContainer1.TabIndex = 1;
            // 
            // ListBoxItems
            // 
            ListBoxItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ListBoxItems.DrawMode = DrawMode.OwnerDrawVariable;
            ListBoxItems.FormattingEnabled = true;
            ListBoxItems.ItemHeight = 20;
            ListBoxItems.Location = new Point(3, 3);
            ListBoxItems.Name = "ListBoxItems";
            ListBoxItems.Size = new Size(248, 290);
            ListBoxItems.TabIndex = 1;
            ListBoxItems.SelectedIndexChanged += ListBoxItems_SelectedIndexChanged;
            ListBoxItems.KeyDown += ListBoxItems_KeyDown;
            // 
            // addButton
            // 
            addButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            addButton.Location = new Point(3, 298);
            addButton.Name = "addButton";
            addButton.Size = new Size(118, 23);
            addButton.TabIndex = 0;
            addButton.Text = "Добавить";
            addButton.UseVisualStyleBackColor = true;
            addButton.Click += AddButton_Click;
            // 
            // ButtonOk
            // 
            ButtonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ButtonOk.Location = new Point(23, 298);
            ButtonOk.Name = "ButtonOk";
            ButtonOk.Size = new Size(118, 23);
            ButtonOk.TabIndex = 1;
            ButtonOk.Text = "Ok";
            ButtonOk.UseVisualStyleBackColor = true;
            ButtonOk.Click += ButtonOk_Click;
            // 
            // ButtonCancel
            // 
            ButtonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ButtonCancel.DialogResult = DialogResult.Cancel;
            ButtonCancel.Location = new Point(147, 298);
            ButtonCancel.Name = "ButtonCancel";
            ButtonCancel.Size = new Size(125, 23);
            ButtonCancel.TabIndex = 2;
            ButtonCancel.Text = "Отмена";
            ButtonCancel.UseVisualStyleBackColor = true;
            ButtonCancel.Click += ButtonCancel_Click;
            // 
            // PropertyGridItem
            // 
            PropertyGridItem.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            PropertyGridItem.Location = new Point(3, 0);
            PropertyGridItem.Name = "PropertyGridItem";
            PropertyGridItem.Size = new Size(269, 292);
            PropertyGridItem.TabIndex = 0;
            PropertyGridItem.PropertyValueChanged += PropertyGridItem_PropertyValueChanged;
            // 
            // DayCollectionEditor
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(534, 326);
            Controls.Add(SplitContainer1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            MinimumSize = new Size(550, 360);
            Name = "DayCollectionEditor";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Редактор коллекции дней";
            SplitContainer1.Panel1.ResumeLayout(false);
            SplitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)SplitContainer1).EndInit();
            SplitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }

        public Types.DayCollections EditValue
        {
            // Setting a collection reloads the list, so set it before the dialog is shown.
            get => editValueCollections; set
            {
                editValueCollections = value;
                UpdateList();
            }
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            // One date-day dialog is made on the first add and reused for every later add.
            if (FDateDay == null) FDateDay = new FormDateDayEditor();
            // GetDateDay adds the new day to the collection itself and returns null on cancel. The
            // list is rebuilt from the collection either way.
            var item = FDateDay.GetDateDay(editValueCollections);
            ListBoxItems.DataSource = editValueCollections.ToArray();
            ListBoxItems.SelectedItem = item;
        }

        private void ButtonRemove_Click(object sender, EventArgs e) => Remove();

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            // The list's DataSource is an array taken from the collection by ToArray, so this
            // joins the collection with a copy of its own items.
            editValueCollections.Union((Types.DateDay[])ListBoxItems.DataSource);
            DialogResult = DialogResult.OK;
        }

        private void ButtonCancel_Click(object sender, EventArgs e) => DialogResult = DialogResult.Cancel;

        private void ListBoxItems_SelectedIndexChanged(object sender, EventArgs e) => PropertyGridItem.SelectedObject = ListBoxItems.SelectedItem;

        private void Remove()
        {
            var item = (Types.DateDay)ListBoxItems.SelectedItem;
            if (item != null && editValueCollections.Remove(item))
                ListBoxItems.DataSource = editValueCollections.ToArray();
            // After a delete nothing is selected, so the grid is left empty.
            ListBoxItems.SelectedItem = null;
        }

        private void UpdateList()
        {
            // Keeps the day shown in the grid selected after the reload, but only while the
            // collection still holds it. A null SelectedObject casts to null and ends with no
            // selection.
            var item = (Types.DateDay)PropertyGridItem.SelectedObject;
            ListBoxItems.DataSource = EditValue.ToArray();
            ListBoxItems.SelectedItem = EditValue.Contains(item) ? item : null;
        }

        private void ListBoxItems_KeyDown(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Delete) Remove(); }

        /// <summary>
        /// A changed property can change how the day reads in the list, so the list is rebuilt.
        /// </summary>
        private void PropertyGridItem_PropertyValueChanged(object s, PropertyValueChangedEventArgs e) => UpdateList();
        #region Implementation FormDateDay
        internal class FormDateDayEditor : Form
        {
            private Types.DateDay _DateDay;

            private Types.DayCollections PropertyValue;
            private Button ButtonYes;
            private Button ButtonCancel;
            private TextBox txtDescriptuon;
            private Label Label1;
            private DateTimePicker DateTimePicker1;
            private Label Label2;

            public FormDateDayEditor() => InitializeComponent();

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerStepThrough()]
            private void InitializeComponent()
            {
                ButtonYes = new Button();
                ButtonCancel = new Button();
                txtDescriptuon = new TextBox();
                Label1 = new Label();
                DateTimePicker1 = new DateTimePicker();
                Label2 = new Label();
                SuspendLayout();
                // 
                // ButtonYes
                // 
                ButtonYes.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                ButtonYes.Location = new Point(8, 76);
                ButtonYes.Name = "ButtonOk";
                ButtonYes.Size = new Size(125, 24);
                ButtonYes.TabIndex = 0;
                ButtonYes.Text = "Ok";
                ButtonYes.UseVisualStyleBackColor = true;
                ButtonYes.Click += ButtonYes_Click;
                // 
                // ButtonCancel
                // 
                ButtonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                ButtonCancel.DialogResult = DialogResult.Cancel;
                ButtonCancel.Location = new Point(150, 76);
                ButtonCancel.Name = "ButtonCancel";
                ButtonCancel.Size = new Size(125, 24);
                ButtonCancel.TabIndex = 1;
                ButtonCancel.Text = "Отмена";
                ButtonCancel.UseVisualStyleBackColor = true;
                ButtonCancel.Click += ButtonCancel_Click;
                // 
                // txtDescriptuon
                // 
                txtDescriptuon.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                txtDescriptuon.Location = new Point(9, 49);
                txtDescriptuon.Name = "txtDescriptuon";
                txtDescriptuon.Size = new Size(266, 20);
                txtDescriptuon.TabIndex = 2;
                // 
                // Label1
                // 
                Label1.AutoSize = true;
                Label1.Location = new Point(12, 33);
                Label1.Name = "Label1";
                Label1.Size = new Size(57, 13);
                Label1.TabIndex = 3;
                Label1.Text = "Описание";
                // 
                // DateTimePicker1
                // 
                DateTimePicker1.CustomFormat = "dd MMMM";
                DateTimePicker1.Format = DateTimePickerFormat.Custom;
                DateTimePicker1.Location = new Point(52, 10);
                DateTimePicker1.Name = "DateTimePicker1";
                DateTimePicker1.ShowUpDown = true;
                DateTimePicker1.Size = new Size(129, 20);
                DateTimePicker1.TabIndex = 4;
                // 
                // Label2
                // 
                Label2.AutoSize = true;
                Label2.Location = new Point(12, 12);
                Label2.Name = "Label2";
                Label2.Size = new Size(34, 13);
                Label2.TabIndex = 5;
                Label2.Text = "День";
                // 
                // frmImputDateDay
                // 
                AutoScaleDimensions = new SizeF(6F, 13F);
                AutoScaleMode = AutoScaleMode.Font;
                ClientSize = new Size(284, 107);
                Controls.Add(Label2);
                Controls.Add(DateTimePicker1);
                Controls.Add(Label1);
                Controls.Add(txtDescriptuon);
                Controls.Add(ButtonCancel);
                Controls.Add(ButtonYes);
                FormBorderStyle = FormBorderStyle.SizableToolWindow;
                KeyPreview = true;
                Name = "frmImputDateDay";
                StartPosition = FormStartPosition.CenterScreen;
                Text = "День";
                KeyDown += FormDateDayEditor_KeyDown;
                ResumeLayout(false);
                PerformLayout();

            }
            private void ButtonYes_Click(object sender, EventArgs e) => SetItem();

            private void SetItem()
            {
                // The picker shows only day and month ("dd MMMM"), yet its whole Value is passed
                // to DateDay.
                _DateDay = new Types.DateDay(DateTimePicker1.Value) { Description = txtDescriptuon.Text };
                try
                {
                    // If Add throws, its message is shown and the dialog stays open so the entry
                    // can be changed.
                    PropertyValue.Add(_DateDay);
                    DialogResult = DialogResult.OK;
                    Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            private void CancelForm()
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }

            public Types.DateDay GetDateDay(Types.DayCollections PropertyValue)
            {
                // The form is reused, so each call starts again from today's date and clears the
                // last result.
                DateTimePicker1.Value = DateTime.Now;
                this.PropertyValue = PropertyValue;
                DialogResult = DialogResult.None;
                // _DateDay is returned only when the dialog closes with OK.
                return ShowDialog() == DialogResult.OK ? _DateDay : null;
            }

            private void ButtonCancel_Click(object sender, EventArgs e)
            {
                DialogResult = DialogResult.Cancel; Close();
            }

            /// <summary>
            /// KeyPreview is on, so Enter and Escape reach this handler before the focused child
            /// control sees them.
            /// </summary>
            private void FormDateDayEditor_KeyDown(object sender, KeyEventArgs e)
            {
                switch (e.KeyCode)
                {
                    case Keys.Enter:
                        SetItem();
                        break;
                    case Keys.Escape:
                        CancelForm();
                        break;
                }
            }
        }
        #endregion
    }
}
