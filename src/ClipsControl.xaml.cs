/*
 * User control whose constructor builds its layout from the component's XAML.
 */
namespace SyvaLio
{
    using System.Windows.Controls;

    public partial class ClipsControl : UserControl
    {
        public ClipsControl()
        {
            InitializeComponent();
        }
    }
}
