using System.Collections.Generic;
using System.Windows.Forms;

namespace ValsaTo.Core.Forms.UserControls.DifferentView
{
    /// <summary>
    /// Lists the documents and site URLs that an analysis found (Stats.DocumentsAndSiteUrls).
    /// </summary>
    public class ViewDocuments : UserControl
    {
        private readonly DataGridView dgvDocuments;

        public ViewDocuments()
        {
            dgvDocuments = new DataGridView
            {
                Dock = DockStyle.Fill,
                Name = "dgvDocuments",
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                BackgroundColor = System.Drawing.Color.White
            };
            Controls.Add(dgvDocuments);
            Name = "ViewDocuments";
        }

        /// <summary>
        /// Shows the items; null clears the list.
        /// </summary>
        public void SetData(List<Stats.Item> data)
        {
            dgvDocuments.DataSource = data == null ? null : new List<Stats.Item>(data);
        }
    }
}
