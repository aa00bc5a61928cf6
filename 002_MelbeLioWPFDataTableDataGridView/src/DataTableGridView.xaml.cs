/*
 * Lays out a DataTable as a WPF Grid of text cells. updateTable rebuilds the grid with a
 * fixed-height header row of column names, then one auto-sized grid row per data row. It stores
 * every body cell in a 2-D array and also files it into row-parity and column-parity lists. Each
 * style method walks one of those lists, or the header list, and sets a background, border
 * thickness, border brush or label foreground on each cell. Styles live on the cell objects, so
 * they must be applied after each updateTable call, because a rebuild creates fresh cells without
 * earlier styling.
 */
namespace MelbeLio.WPF.DataTableDataGridView
{
    /// <summary>
    /// DataTableGridView.xaml
    /// </summary>
    public partial class DataTableGridView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Body cells whose zero-based data-row index is even; header cells are never in any of the
        /// four parity lists. Data row 0 sits in grid row 1, so parity follows the data index, not
        /// the grid row.
        /// </summary>
        private System.Collections.Generic.List<IDataGridCell> evenRowCells = new System.Collections.Generic.List<IDataGridCell>();

        private System.Collections.Generic.List<IDataGridCell> oddRowCells = new System.Collections.Generic.List<IDataGridCell>();

        /// <summary>
        /// Each body cell is in exactly one row list and one column list, so row styling and column
        /// styling overlap on every body cell.
        /// </summary>
        private System.Collections.Generic.List<IDataGridCell> evenColumnCells = new System.Collections.Generic.List<IDataGridCell>();

        private System.Collections.Generic.List<IDataGridCell> oddColumnCells = new System.Collections.Generic.List<IDataGridCell>();

        /// <summary>
        /// Header cells, one per column, in column order.
        /// </summary>
        private System.Collections.Generic.List<IDataGridCell> columnHeaders = new System.Collections.Generic.List<IDataGridCell>();

        /// <summary>
        /// Body cells indexed [data row, column]; stays null until updateTable runs, so Cells
        /// returns null after the parameterless constructor.
        /// </summary>
        private IDataGridCell[,] cells = null;

        public DataTableGridView()
        {
            this.InitializeComponent();
        }

        public DataTableGridView(System.Data.DataTable table)
        {
            // InitializeComponent has to run first because it creates masterGrid, which
            // updateTable fills.
            this.InitializeComponent();
            this.updateTable(table);
        }

        public void updateTable(System.Data.DataTable table)
        {
            // Everything from the previous build is cleared so repeated calls rebuild from scratch
            // and the style methods reach only the new cells. A null table throws at table.Rows
            // after this clearing, which leaves the grid empty.
            this.masterGrid.Children.Clear();
            this.masterGrid.ColumnDefinitions.Clear();
            this.masterGrid.RowDefinitions.Clear();
            this.evenRowCells.Clear();
            this.oddRowCells.Clear();
            this.evenColumnCells.Clear();
            this.oddColumnCells.Clear();
            this.columnHeaders.Clear();
            this.cells = new IDataGridCell[table.Rows.Count, table.Columns.Count];
            for (int i = 0; i < table.Columns.Count; i++)
            {
                System.Windows.Controls.ColumnDefinition columnDefinition = new System.Windows.Controls.ColumnDefinition();
                // The default GridLength is Auto, so each column sizes to its widest cell.
                columnDefinition.Width = new System.Windows.GridLength();
                this.masterGrid.ColumnDefinitions.Add(columnDefinition);
            }
            System.Windows.Controls.RowDefinition headerRowDefinition = new System.Windows.Controls.RowDefinition();
            // Grid row 0 is the header row, fixed at 30 pixels.
            headerRowDefinition.Height = new System.Windows.GridLength(30);
            this.masterGrid.RowDefinitions.Add(headerRowDefinition);
            for (int i = 0; i < table.Rows.Count; i++)
            {
                System.Windows.Controls.RowDefinition rowDefinition = new System.Windows.Controls.RowDefinition();
                rowDefinition.Height = new System.Windows.GridLength();
                this.masterGrid.RowDefinitions.Add(rowDefinition);
            }
            for (int i = 0; i < table.Columns.Count; i++)
            {
                DataTableGridTextCell headerCell = new DataTableGridTextCell();
                headerCell.Value = table.Columns[i].ColumnName;
                this.masterGrid.Children.Add(headerCell);
                System.Windows.Controls.Grid.SetRow(headerCell, 0);
                System.Windows.Controls.Grid.SetColumn(headerCell, i);
                this.columnHeaders.Add(headerCell);
            }
            // Example: a 3-row, 2-column table gives a 4-by-2 grid with 6 body cells, and
            // cells[2,1] lands in grid row 3, column 1. Rows 0 and 2 put 4 cells in evenRowCells
            // and row 1 puts 2 in oddRowCells, while columns 0 and 1 split the cells 3 and 3.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                for (int j = 0; j < table.Columns.Count; j++)
                {
                    DataTableGridTextCell bodyCell = new DataTableGridTextCell();
                    // The raw cell object goes into the label unchanged, so the label's own
                    // rendering of it decides the text shown.
                    bodyCell.Value = table.Rows[i][j];
                    this.masterGrid.Children.Add(bodyCell);
                    // Offset by one to skip the header row.
                    System.Windows.Controls.Grid.SetRow(bodyCell, i + 1);
                    System.Windows.Controls.Grid.SetColumn(bodyCell, j);
                    this.cells[i, j] = bodyCell;
                    if (i % 2 != 0)
                    {
                        this.oddRowCells.Add(bodyCell);
                    }
                    else
                    {
                        this.evenRowCells.Add(bodyCell);
                    }
                    if (j % 2 != 0)
                    {
                        this.oddColumnCells.Add(bodyCell);
                    }
                    else
                    {
                        this.evenColumnCells.Add(bodyCell);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the array itself, not a copy, so callers can restyle single cells or change
        /// their Value; it holds no header cells.
        /// </summary>
        public IDataGridCell[,] Cells
        {
            get
            {
                return this.cells;
            }
        }

        /// <summary>
        /// Applies to every body cell in even data rows. A later column-parity call on the same
        /// property overrides it where the sets meet: the cell at data row 0, column 1 keeps
        /// whichever of styleEvenRowCellBackgrounds and styleOddColumnCellBackgrounds ran last.
        /// </summary>
        public void styleEvenRowCellBackgrounds(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell evenRowCell in this.evenRowCells)
            {
                evenRowCell.Border.Background = brush;
            }
        }

        public void styleOddRowCellBackgrounds(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell oddRowCell in this.oddRowCells)
            {
                oddRowCell.Border.Background = brush;
            }
        }

        public void styleEvenColumnCellBackgrounds(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell evenColumnCell in this.evenColumnCells)
            {
                evenColumnCell.Border.Background = brush;
            }
        }

        public void styleOddColumnCellBackgrounds(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell oddColumnCell in this.oddColumnCells)
            {
                oddColumnCell.Border.Background = brush;
            }
        }

        /// <summary>
        /// Header cells only; none of the row or column methods touches them.
        /// </summary>
        public void styleHeaderCellBackgrounds(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell columnHeader in this.columnHeaders)
            {
                columnHeader.Border.Background = brush;
            }
        }

        /// <summary>
        /// Thickness overload; the methods with the same names and a Brush parameter further down
        /// set BorderBrush instead.
        /// </summary>
        public void styleEvenRowBorder(System.Windows.Thickness thickness)
        {
            foreach (IDataGridCell evenRowCell in this.evenRowCells)
            {
                evenRowCell.Border.BorderThickness = thickness;
            }
        }

        public void styleOddRowBorder(System.Windows.Thickness thickness)
        {
            foreach (IDataGridCell oddRowCell in this.oddRowCells)
            {
                oddRowCell.Border.BorderThickness = thickness;
            }
        }

        public void styleEvenColumnBorder(System.Windows.Thickness thickness)
        {
            foreach (IDataGridCell evenColumnCell in this.evenColumnCells)
            {
                evenColumnCell.Border.BorderThickness = thickness;
            }
        }

        public void styleOddColumnBorder(System.Windows.Thickness thickness)
        {
            foreach (IDataGridCell oddColumnCell in this.oddColumnCells)
            {
                oddColumnCell.Border.BorderThickness = thickness;
            }
        }

        public void styleHeaderCellBorder(System.Windows.Thickness thickness)
        {
            foreach (IDataGridCell columnHeader in this.columnHeaders)
            {
                columnHeader.Border.BorderThickness = thickness;
            }
        }

        /// <summary>
        /// Brush overload of styleEvenRowBorder: sets the border colour and leaves the thickness
        /// unchanged.
        /// </summary>
        public void styleEvenRowBorder(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell evenRowCell in this.evenRowCells)
            {
                evenRowCell.Border.BorderBrush = brush;
            }
        }

        public void styleOddRowBorder(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell oddRowCell in this.oddRowCells)
            {
                oddRowCell.Border.BorderBrush = brush;
            }
        }

        public void styleEvenColumnBorder(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell evenColumnCell in this.evenColumnCells)
            {
                evenColumnCell.Border.BorderBrush = brush;
            }
        }

        public void styleOddColumnBorder(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell oddColumnCell in this.oddColumnCells)
            {
                oddColumnCell.Border.BorderBrush = brush;
            }
        }

        public void styleHeaderCellBorder(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell columnHeader in this.columnHeaders)
            {
                columnHeader.Border.BorderBrush = brush;
            }
        }

        /// <summary>
        /// Sets the text colour through the Label's Foreground and leaves the cell background
        /// untouched.
        /// </summary>
        public void styleEvenRowCellLabels(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell evenRowCell in this.evenRowCells)
            {
                evenRowCell.Label.Foreground = brush;
            }
        }

        public void styleOddRowCellLabels(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell oddRowCell in this.oddRowCells)
            {
                oddRowCell.Label.Foreground = brush;
            }
        }

        public void styleEvenColumnCellLabels(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell evenColumnCell in this.evenColumnCells)
            {
                evenColumnCell.Label.Foreground = brush;
            }
        }

        public void styleOddColumnCellLabels(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell oddColumnCell in this.oddColumnCells)
            {
                oddColumnCell.Label.Foreground = brush;
            }
        }

        /// <summary>
        /// Colours the column-name text of the header row only.
        /// </summary>
        public void styleHeaderCellLabels(System.Windows.Media.Brush brush)
        {
            foreach (IDataGridCell columnHeader in this.columnHeaders)
            {
                columnHeader.Label.Foreground = brush;
            }
        }
    }
}
