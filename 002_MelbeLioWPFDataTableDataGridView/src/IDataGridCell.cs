/*
 * The members a grid view needs to style a cell and set its value.
 */
namespace MelbeLio.WPF.DataTableDataGridView
{
    public interface IDataGridCell
    {
        System.Windows.Controls.Border Border { get;  }
        System.Windows.Controls.Label Label { get; }
        object Value { get; set; }
    }
}
