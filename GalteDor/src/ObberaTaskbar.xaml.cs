/*
 * Keeps a row of main buttons in a StackPanel and tracks which one is selected, so that
 * ActivateButton leaves at most one with Selected set. AddButton registers each button and gives
 * it a reference back to this taskbar.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using System.Windows.Interactivity;

namespace GalteDor
{
    /// <summary>
    /// Interaction logic for ObberaTaskbar.xaml
    /// </summary>
    public partial class ObberaTaskbar : UserControl
    {
        private IList<ObberaMainTaskBarButton> mMainButtons;
        private ObberaMainTaskBarButton m_buttonSelected;

        public ObberaTaskbar()
        {
            mMainButtons = new List<ObberaMainTaskBarButton>(1);
            this.InitializeComponent();
        }

        /// <summary>
        /// Adds the button, unselected, to both the list and the panel, and clears the current
        /// selection, so the next ActivateButton call sets the clicked button as the only one.
        /// </summary>
        public void AddButton(ObberaMainTaskBarButton button)
        {
            mMainButtons.Add(button);
            button.Selected = false;
            ActivateButton(null);
            StackPanelBar.Children.Add(button);
            button.TaskBar = this;
        }

        /// <summary>
        /// Passing null clears the selection. Clicking the button that is already selected changes
        /// nothing; otherwise the old button is unselected before the new one is set, and the new
        /// one is always recorded.
        /// </summary>
        public void ActivateButton(ObberaMainTaskBarButton clickedButton)
        {
            if (clickedButton == null)
            {
                if (m_buttonSelected != null)
                {
                    m_buttonSelected.Selected = false;
                }
            }
            else
            {
                if (m_buttonSelected != null)
                {
                    if (m_buttonSelected != clickedButton)
                    {
                        m_buttonSelected.Selected = false;
                        clickedButton.Selected = true;
                    }
                }
                else
                {
                    clickedButton.Selected = true;
                }
            }
            m_buttonSelected = clickedButton;
        }
    }
}
