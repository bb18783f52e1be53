// Stand-in for the maker's MiriDor.Info library, which no registry serves: only the members
// that MiriDor.Calendar calls.
using System.Windows.Forms.Design;

namespace MiriDor.Info
{
    /// <summary>The designer of MonthNavigator.</summary>
    public class ExtControlDesigner : ControlDesigner
    {
    }
}
