// Stand-in for the IPAddressBox control library (not served by any registry): a text box that
// holds the address text.
using System.Windows.Forms;

namespace IPAddressBox.IPAddressBoxs
{
    public class IPAddressControl : TextBox
    {
    }
}
