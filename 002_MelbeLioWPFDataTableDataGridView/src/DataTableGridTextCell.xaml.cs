/*
 * A WPF user control that shows one grid value as label content inside a border, and exposes both
 * elements so a grid view can style them.
 */
namespace MelbeLio.WPF.DataTableDataGridView
{
    /// <summary>
    /// DataTableGridTextCell.xaml
    /// </summary>
    public partial class DataTableGridTextCell : System.Windows.Controls.UserControl, IDataGridCell
    {
        public DataTableGridTextCell()
        {
            this.InitializeComponent();
        }

        public System.Windows.Controls.Border Border
        {
            get
            {
                return this.theBorder;
            }
        }

        public System.Windows.Controls.Label Label
        {
            get
            {
                return this.theLabel;
            }
        }

        /// <summary>
        /// Reads and writes the label's Content directly, so the label is the only place the value
        /// is kept.
        /// </summary>
        public object Value
        {
            get
            {
                return this.theLabel.Content;
            }
            set
            {
                this.theLabel.Content = value;
            }
        }
    }
}
