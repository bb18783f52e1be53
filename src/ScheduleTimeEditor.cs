/*
 * A drop-down property editor for ScheduleTime values: EditValue shows a TimeField with hours
 * selected and no seconds in the editor service's drop-down, waits for it to close, then returns
 * the field's value and disposes it. Selector_KeyDown closes the drop-down on Tab, Enter or
 * Escape, and uses CurrentValue, set by EditValue before the field is shown, to undo the edit on
 * Escape.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using MiriDor.Calendar.Controls;
using MiriDor.Calendar.Types;

namespace MiriDor.Calendar {

	public class ScheduleTimeEditor : UITypeEditor {

		private IWindowsFormsEditorService iWFES;

		protected ScheduleTime CurrentValue;

		private TimeField LSelector;

		/// <summary>
		/// Without a context the base style is used; otherwise the value is edited in a drop-down.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			if(context == null) {
				return base.GetEditStyle(context);
			} else {
				return UITypeEditorEditStyle.DropDown;
			}
		}

		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
			iWFES = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			var cValue = (ScheduleTime)value;
			// The field edits a copy, so the grid sees a new value; the original is kept for Escape
			// to restore.
			CurrentValue = cValue;
			LSelector = new TimeField(new ScheduleTime(cValue)) {
                Location = new Point(0, 0), 
                Selection = TimePart.Hours, 
				ShowSeconds = false, 
                Tag = 0
			};
			LSelector.KeyDown += Selector_KeyDown;
			LSelector.Invalidate();
			LSelector.Size = LSelector.PreferredSize;
			LSelector.BringToFront();
			// DropDownControl blocks until the drop-down closes, so the value is read and the
			// field disposed only after editing ends.
			iWFES.DropDownControl(LSelector);
			var res = LSelector.Value;
			LSelector.Dispose();
			LSelector = null;
			return res;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
			return false;
		}

        #region EventsLocalSelector

        /// <summary>
        /// Tab and Enter close the drop-down; Escape closes it and restores CurrentValue.
        /// </summary>
        private void Selector_KeyDown(object sender, KeyEventArgs e) {
			switch(e.KeyCode) {
				case Keys.Tab:
				case Keys.Enter:
					iWFES.CloseDropDown();  // закрыть выпадающую часть
					break;
				case Keys.Escape:
					iWFES.CloseDropDown();
					// Escape puts back the value the editor was opened with, so the edit is
					// discarded.
					LSelector.Value = CurrentValue;
					break;
			}
		}

		#endregion

	}
}
