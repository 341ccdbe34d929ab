using System.Windows.Forms;

namespace MOHAAC
{
    public sealed partial class ConfigFixer
    {
    }
}
