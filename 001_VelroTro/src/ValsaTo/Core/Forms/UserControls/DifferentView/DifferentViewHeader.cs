/*
 * Shows three check buttons as a tab strip for choosing among the Report, Images and
 * DocumentsAndSites views. A click maps the clicked button's Name to a view type and passes it to
 * SetActive. SetActive stores the type, sets the three buttons' Checked states so only the
 * matching one is checked, and raises ViewChanged with the type. Init selects Report through the
 * same path, so handlers must be attached before Init is called.
 */
using System;
using System.Windows.Forms;

namespace ValsaTo.Core.Forms.UserControls.DifferentView
{
    public partial class DifferentViewHeader : UserControl
    {
        /// <summary>
        /// Last selected view; until SetActive first runs it holds the enum's default value, which
        /// GetActive then returns.
        /// </summary>
        private DifferentViewType _type;

        public DifferentViewHeader()
        {
            InitializeComponent();
        }

        public void Init()
        {
            SetActive(DifferentViewType.Report);
        }

        private void SetActive(DifferentViewType type)
        {
            _type = type;

            switch (type)
            {
                case DifferentViewType.DocumentsAndSites:
                    bImages.Checked = false;
                    bReport.Checked = false;
                    bDocsAndSites.Checked = true;
                    break;
                case DifferentViewType.Images:
                    bImages.Checked = true;
                    bReport.Checked = false;
                    bDocsAndSites.Checked = false;
                    break;
                case DifferentViewType.Report:
                    bReport.Checked = true;
                    bImages.Checked = false;
                    bDocsAndSites.Checked = false;
                    break;
            }

            // Raised on every call, including a click on the button that is already active.
            ViewChanged(this, new ViewEventArgs(_type));
        }

        public DifferentViewType GetActive()
        {
            return _type;
        }

        private void ButtonHeaderEnter(object sender, EventArgs e)
        {
            var button = sender as ComponentFactory.Krypton.Toolkit.KryptonCheckButton;
            if (button == null) return;

            // The cases must match the Name strings set in the designer; a button with any other
            // name leaves the view unchanged.
            switch (button.Name)
            {
                case "bReport":
                    SetActive(DifferentViewType.Report);
                    break;
                case "bImages":
                    SetActive(DifferentViewType.Images);
                    break;
                case "bDocsAndSites":
                    SetActive(DifferentViewType.DocumentsAndSites);
                    break;
            }

        }

        public class ViewEventArgs : EventArgs
        {
            private readonly DifferentViewType _viewType;

            public DifferentViewType ViewType
            {
                get { return _viewType; }
            }

            public ViewEventArgs(DifferentViewType viewType)
            {
                _viewType = viewType;
            }
        }

        public delegate void ViewEventHandler(object sender, ViewEventArgs e);

        public event ViewEventHandler ViewChanged;
    }
}
