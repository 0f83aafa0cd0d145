/*
 * Code-behind for the puzzle view. The constructor adds buttonPanel to grid and marks every left
 * mouse press and release on the view as handled. Loading gives the PuzzleViewModel a reference
 * back to this view and places the logo before the base load runs. Logo clicks and fragment clicks
 * are passed to the view model. DataContext must be a PuzzleViewModel by the time these handlers
 * run, because the as-casts give null otherwise and the calls on them throw
 * NullReferenceException.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using CustomControls.Common;
using CustomControls.Core;


namespace CustomControls.Puzzle
{
    /// <summary>
    /// PuzzleView.xaml 的交互逻辑
    /// </summary>
    public partial class PuzzleView : CommonBaseView
    {
        public PuzzleView()
        {
            InitializeComponent();

            // buttonPanel is attached to grid in code, after InitializeComponent has created both.
            grid.Children.Add(this.buttonPanel);
            // Marking the bubbling mouse events as handled stops them from reaching handlers
            // further up that were not registered to see handled events.
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(PuzzleView_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(PuzzleView_MouseLeftButtonUp);

        }

        void PuzzleView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        void PuzzleView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void CommonBaseView_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }
        
        
        private void commonBaseView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// The view model's back-reference is set first, so it is already in place when the logo is
        /// placed and the base load runs.
        /// </summary>
        public override void LoadControl(object sender, RoutedEventArgs e)
        {

            (this.DataContext as PuzzleViewModel).puzview = this;

            LogoModel.SetLogoPos((this.DataContext as PuzzleViewModel).JournalDataPath, this, logoimg);

            base.LoadControl(sender, e);
        }

        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            base.UnLoadControl(sender, e);

            bool bEncryptedPluginRes = ControlHelper.ExtendModel.EncryptedPluginRes;
            bool bEncryptedLogo = ControlHelper.ExtendModel.EncryptedLogo;

        }

        private void logoimg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Handled is set before the call, so the click stops here even if PosterClickMethod
            // throws.
            e.Handled = true;

            var vm = (this.DataContext as PuzzleViewModel);

            vm.PosterClickMethod();

        }

        private void Frag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The as-cast gives null for any sender that is not a Border, and that null is passed
            // to OnFragSelected.
            var CurrFrag = sender as Border;

            e.Handled = true;

            var vm = (this.DataContext as PuzzleViewModel);

            vm.OnFragSelected(CurrFrag);
        }

    }
}
