/*
 * Shows a window with one table row per extruder of a model, giving the filament, length, volume,
 * weight and costs. ShowModel builds the window from the model's extruderUsage lengths and the
 * connector's extruder diameters, then Recompute derives weight and costs from each row's selected
 * filament price.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using RepetierHostExtender.utils;

namespace RepetierServerConnector
{
    public class RSInfo : Form
    {
        /// <summary>
        /// Holds the most recently opened window, and each ShowModel call replaces it.
        /// </summary>
        public static RSInfo form;
        public List<FilamentPrice> prices;
        private List<ExtruderLine> lines = new List<ExtruderLine>();
        private TableLayoutPanel panel;

        public RSInfo(string name, List<FilamentPrice> prices)
        {
            this.prices = prices;
            Text = name;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Six columns, with the header labels in row 0.
            panel = new TableLayoutPanel
            {
                AutoSize = true,
                ColumnCount = 6,
                RowCount = 1
            };
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            string[] heads = { "L_EXTRUDER", "L_FILAMENT", "L_LENGTH_MM", "L_VOLUME_CM3", "L_WEIGHT_G", "L_COSTS" };
            for (int column = 0; column < heads.Length; column++)
            {
                panel.Controls.Add(new Label { Text = Trans.T(heads[column]), AutoSize = true }, column, 0);
            }
            Controls.Add(panel);
        }

        public static void ShowModel(JObject model)
        {
            form = new RSInfo((string)model["name"], ServerConnector.prices);
            JArray usage = (JArray)model["extruderUsage"];
            for (int i = 0; i < usage.Count; i++)
            {
                double length = (double)usage[i];
                // The extruder at the same index in the printer config. The usage array must not
                // list more extruders than the config holds.
                double diameter = ServerConnector.RSConnector.extruders[i].filamentDiameter;
                form.panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                // Volume is length times the filament's cross-section. For example, 1000 mm at
                // 1.75 mm diameter gives 1000 × π × 0.875² ≈ 2405 mm³.
                form.lines.Add(new ExtruderLine(length, length * Math.PI * Math.Pow(diameter / 2, 2), i + 1, form.panel));
            }
            form.Recompute();
            form.Show();
        }

        public void Recompute()
        {
            foreach (ExtruderLine line in lines)
            {
                FilamentPrice filament = line.filament.SelectedItem as FilamentPrice;
                // Without a selected filament, the weight and costs values are not changed before
                // UpdateValues.
                if (filament != null)
                {
                    // Volume in mm³ times 0.001 gives cm³. So filament.weight works as grams per
                    // cm³, and price as cost per kilogram; for example, 2405 mm³ × 0.001 × 1.24 ≈
                    // 2.98 g.
                    line.weightValue = line.volumeVal * 0.001 * filament.weight;
                    line.costsValue = line.weightValue * 0.001 * filament.price;
                }
                line.UpdateValues();
            }
        }
    }
}
