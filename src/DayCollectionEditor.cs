/*
 * Property-grid editor for DayCollections that hands both the edit style and the editing itself to
 * a stock CollectionEditor built for that type. A null value is not given to that editor. It goes
 * to the base UITypeEditor instead, which returns it unchanged.
 */
using MiriDor.Calendar.Types;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace MiriDor.Calendar
{
    public class DayCollectionEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return editor.GetEditStyle(context);
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value != null)
            {
                value = editor.EditValue(context, provider, value);
                return (DayCollections)value;
            }
            else
            {
                return base.EditValue(context, provider, value);
            }
        }
        readonly CollectionEditor editor = new CollectionEditor(typeof(DayCollections));
    }
}
