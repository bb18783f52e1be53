/*
 * Modal property editor that edits a DayCollections in a CollectionDayEditor dialog shown through
 * the editor service. The dialog's value replaces the property only when the dialog closes with
 * OK. Otherwise the incoming value is returned as it was. The dialog is disposed at the end of
 * each edit.
 */
using MiriDor.Calendar.Controls;
using MiriDor.Calendar.Types;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace MiriDor.Calendar
{
    public sealed class DaysEditor : UITypeEditor, IDisposable
    {
        IWindowsFormsEditorService WFES;
        CollectionDayEditor FEditor;
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return base.GetEditStyle(context);
            }
            return UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            WFES = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                // A fresh collection of copies is handed to the dialog, so cancelling leaves the
                // original value and its days untouched.
                DayCollections arrayValues = [];
                arrayValues.Union([.. ((DayCollections)value).Select(d => new DateDay(d.Day, (int)d.Month, d.Description))]);
            FEditor = new CollectionDayEditor
            {
                EditValue = arrayValues
            };
            FEditor.BringToFront();
            if (WFES.ShowDialog(FEditor) == DialogResult.OK)
            {
                value = FEditor.EditValue;
            }
            // Each EditValue call builds a new dialog, so disposing it here frees it right away
            // while the editor itself stays usable for the next edit.
            Dispose(true);
            return value;
        }
        /// <summary>
        /// True makes the property grid reserve a small paint box beside the value and call
        /// PaintValue for it.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        /// <summary>
        /// Only managed resources are released, and both callers pass true, so the disposing branch
        /// always runs.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                FEditor?.Dispose();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
