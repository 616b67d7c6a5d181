// Stand-in for DevExpress.XamarinForms.DataGrid.CustomizeCellDisplayTextEventArgs: the cell's
// column (through Index.FieldName), its value and the text the grid shows, which a handler may
// replace (RelatorioView.xaml.cs).
using System;

namespace DevExpress.XamarinForms.DataGrid
{
    public class CustomizeCellDisplayTextEventArgs : EventArgs
    {
        public CustomizeCellDisplayTextEventArgs(string fieldName, object value)
        {
            Index = new CellIndex(fieldName);
            Value = value;
            DisplayText = value?.ToString();
        }

        public CellIndex Index { get; }

        public object Value { get; }

        public string DisplayText { get; set; }

        // Which cell the event is about: the field (column) name.
        public class CellIndex
        {
            public CellIndex(string fieldName)
            {
                FieldName = fieldName;
            }

            public string FieldName { get; }
        }
    }
}
