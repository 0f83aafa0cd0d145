/*
 * Shows one picture with a logo. On load, it gives the view model a reference to itself and
 * positions the logo. On unload, it encodes again the logo and the picture files.
 */
using System.Windows;
using CustomControls.Common;
using CustomControls.Core;

namespace CustomControls.Picture
{
    /// <summary>
    /// PictureView.xaml 的交互逻辑
    /// </summary>
    public partial class PictureView : CommonBaseView
    {
        public PictureView()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }

        /// <summary>
        /// ControlHelper sets only View; the mouse handlers read the logo through picview.
        /// </summary>
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            (this.DataContext as PictureViewModel).picview = this;
            // The logo is placed from files under the view model's data path.
            LogoModel.SetLogoPos((this.DataContext as PictureViewModel).JournalDataPath, this, logoimg);
            base.LoadControl(sender, e);
        }

        /// <summary>
        /// Encodes again the logo and the image that ControlHelper decoded.
        /// </summary>
        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            // The base unload runs before the files are encoded again.
            base.UnLoadControl(sender, e);
            PictureViewModel vm = this.DataContext as PictureViewModel;
            // The logo is optional, but the main image is always encoded again.
            if (vm.Model.Logo_Loc != null)
            {
                // The logo uses its own EncryptedLogo setting, while the picture below uses
                // EncryptedPluginRes.
                EnDecode.ResoEncode(vm.JournalDataPath + vm.Model.Logo_Loc, ControlHelper.ExtendModel.EncryptedLogo);
            }
            EnDecode.ResoEncode(vm.JournalDataPath + vm.Model.Image_Loc, ControlHelper.ExtendModel.EncryptedPluginRes);
        }
    }
}
