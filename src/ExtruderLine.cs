/*
 * Builds one row of a TableLayoutPanel that shows an extruder's usage: an index label, a filament
 * drop-down, and labels for length, volume, weight and costs. The constructor adds the row and
 * places every control in it, filling the drop-down from the shared price list on RSInfo.form.
 * Changing the filament calls RSInfo.form.Recompute. costsValue and weightValue are not computed
 * here; UpdateValues only formats whatever they hold into their labels.
 */
using System;
using System.Windows.Forms;

namespace RepetierServerConnector
{
    class ExtruderLine
    {
        public Label id;
        public Label length;
        public Label volume;
        public Label weight;
        public Label costs;
        public ComboBox filament;

        public double extruderVal;
        public double volumeVal;
        public double costsValue = 0;
        public double weightValue = 0;

        public int row;

        public TableLayoutPanel panel;
        private Label NewLabel()
        {
            Label r = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft
            };
            r.Font = new System.Drawing.Font(r.Font.FontFamily, 11, System.Drawing.FontStyle.Regular);
            r.AutoSize = true;
            return r;
        }
        public ExtruderLine(double e, double v, int r, TableLayoutPanel p)
        {
            row = r;
            this.extruderVal = e;
            this.volumeVal = v;
            panel = p;
            // The row count grows first, so the AutoSize style set further down applies to the
            // newly added last row.
            p.RowCount++;
            id = NewLabel();
            length = NewLabel();
            volume = NewLabel();
            weight = NewLabel();
            costs = NewLabel();
            id.Text = row.ToString();
            // Volume is scaled by 0.001 and shown with one decimal, so 2500 shows as 2.5; length
            // is rounded to a whole number.
            volume.Text = (volumeVal * 0.001).ToString("0.0");
            length.Text = extruderVal.ToString("0");
            id.Anchor = AnchorStyles.Left;
            length.Anchor = AnchorStyles.Left;
            volume.Anchor = AnchorStyles.Left;
            weight.Anchor = AnchorStyles.Left;
            costs.Anchor = AnchorStyles.Left;
            panel.Controls.Add(id, 0, row);
            panel.Controls.Add(length, 2, row);
            panel.Controls.Add(volume, 3, row);
            panel.Controls.Add(weight, 4, row);
            panel.Controls.Add(costs, 5, row);
            filament = new ComboBox
            {
                Anchor = AnchorStyles.Left | AnchorStyles.Right,
                DropDownStyle = ComboBoxStyle.DropDownList,
            };
            foreach (FilamentPrice f in RSInfo.form.prices)
            {
                filament.Items.Add(f);
            }
            // Setting index 0 on an empty list would throw, so with no prices the box stays
            // unselected. The handler is attached afterwards, so this first selection does not
            // call Recompute.
            if(filament.Items.Count > 0)
                filament.SelectedIndex = 0;
            filament.SelectedValueChanged += Filament_SelectedValueChanged;
            filament.Margin = new Padding(3);
            panel.RowStyles[panel.RowCount - 1].SizeType = SizeType.AutoSize;
            panel.Controls.Add(filament, 1, row);
        }

        private void Filament_SelectedValueChanged(object sender, EventArgs e)
        {
            RSInfo.form.Recompute();
        }

        public void UpdateValues()
        {

            // Costs show two decimals, so 3.456 shows as 3.46.
            costs.Text = costsValue.ToString("0.00");
            weight.Text = weightValue.ToString("0.0");
        }
    }
}
