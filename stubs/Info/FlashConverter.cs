// Stand-in for the maker's MiriDor.Info library, which no registry serves: only the members
// that MiriDor.Calendar calls.
using System.ComponentModel;

namespace MiriDor.Info
{
    /// <summary>Shows a FlashField as an expandable row of the property grid.</summary>
    public class FlashConverter : ExpandableObjectConverter
    {
    }
}
