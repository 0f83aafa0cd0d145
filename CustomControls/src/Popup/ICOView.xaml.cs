/*
 * Code-behind for a popup icon, which forwards left-button presses and releases to the
 * PopupViewModel in its DataContext. When the view's storyboard completes, it opens the popup's
 * first status once, starts or stops the icon flicker, and switches the icon that matches the
 * first-shown button to its opened state. On unload, it hands the path of each icon image and each
 * IMAGE status object to EnDecode.ResoEncode along with the plugin-resource encryption flag. The
 * DataContext must be a PopupViewModel before any of these handlers run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CustomControls.Common;
using System.Windows.Resources;
using CustomControls.Core;

namespace CustomControls.Popup
{
    public partial class ICOView : CustomControls.Common.CommonBaseView
    {
        /// <summary>
        /// Holds the model passed to the constructor. Its ICO_Path decides whether the icon may
        /// flicker.
        /// </summary>
        public ICOModel icoModel { get; set; }
        public ICOView(ICOModel IcoModel)
        {
            icoModel = IcoModel;
            this.InitializeComponent();
            // ImageFlicker is run by the parameterless Begin and Stop, which have no name scope to
            // resolve a TargetName in, so its animation targets the icon directly.
            Storyboard.SetTarget(((Storyboard)this.Resources["ImageFlicker"]).Children[0], ICOImage);
            Icogrid.Children.Add(buttonPanel);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(ICOVW_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(ICOVW_MouseLeftButtonUp);
        }

        /// <summary>
        /// Both mouse handlers cast DataContext to PopupViewModel and call it directly, so a
        /// DataContext of another type throws NullReferenceException here.
        /// </summary>
        private void ICOVW_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as PopupViewModel)._ICOVW_MouseLeftButtonDown(sender, e);
        }
        private void ICOVW_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as PopupViewModel)._ICOVW_MouseLeftButtonUp(sender, e);
        }

        private void userControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadControl(sender, e);
        }



        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnLoadControl(sender, e);
        }
        /// <summary>
        /// The base completion runs first. If the first status is to be shown, the ACTION_POS icon with
        /// Action_Pos_Index 0 opens status 0. When several icons match, the last index wins. Every
        /// icon of the popup runs this, so only the first one to finish opens status 0.
        /// </summary>
        public override void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            base.ViewStoryboard_Completed(sender, e);
            PopupViewModel vm = this.DataContext as PopupViewModel;
            if (vm.Model.Multi_Status_Info.Show_First_Status == true && !vm.OpenStatusList.Contains(0))
            {

                for (int i = 0; i < vm.Model.ICO_Array.Count; i++)
                {
                    if (vm.Model.ICO_Array[i].ICO_Action == CustomControls.Common.enumICOAction.ACTION_POS
                        && vm.Model.ICO_Array[i].Action_Pos_Index == 0)
                    {
                        vm.firstShowButtonNO = i.ToString();
                    }
                }
                // If no icon matches, firstShowButtonNO keeps its earlier value and ShowStatus
                // receives that value. Status 0 is marked open in either case, so this block does
                // not run again.
                vm.ShowStatus(vm.firstShowButtonNO, 0);
                vm.OpenStatusList.Add(0);
            }

            Storyboard imageFlicker = (Storyboard)this.Resources["ImageFlicker"];
            // Flicker runs only when ICO_Flash is set and the icon path does not end in ".gif" in
            // any letter case; for example, "star.GIF" stops it. A path shorter than four
            // characters makes Substring throw.
            if (vm.Model.ICO_Flash == true && icoModel.ICO_Path.Substring(icoModel.ICO_Path.Length - 4, 4).ToLower() != ".gif")
            {
                //动态图标(ICO)自动闪烁
                imageFlicker.Begin();
            }
            else
            {
                imageFlicker.Stop();
            }
            
            // The icon's Tag is matched against the button number plus "C". On a match, both
            // images are retagged with "O" (Tag "2C" becomes "2O"), the flicker stops, and the
            // highlight image replaces the icon when it has a source.
            if (vm.IsNumber(vm.firstShowButtonNO) && (this.ICOImage.Tag.ToString() == vm.firstShowButtonNO+"C"))
            {
                imageFlicker.Stop();
                this.ICOImage.Tag = vm.firstShowButtonNO + "O";
                this.HighlightImage.Tag = vm.firstShowButtonNO + "O";
                if (this.HighlightImage.Source != null)
                {
                    this.ICOImage.Opacity = 0;
                    this.HighlightImage.Opacity = 1;
                }
                else
                {
                    this.ICOImage.Opacity = 1;
                }
            }
        }

        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            base.LoadControl(sender, e);
        }

        public override void UnLoadControl(object sender, RoutedEventArgs e)
        {
            base.UnLoadControl(sender, e);
            // Each path is JournalDataPath plus the stored relative path, passed to
            // EnDecode.ResoEncode with this flag.
            bool encrypted = ControlHelper.ExtendModel.EncryptedPluginRes;
            // A null ICO_Array skips the icon paths, but the status loop below still runs.
            if ((this.DataContext as PopupViewModel).Model.ICO_Array != null)
            {
                for (int i = 0; i < (this.DataContext as PopupViewModel).Model.ICO_Array.Count; i++)
                {
                    string path = (this.DataContext as PopupViewModel).JournalDataPath + (this.DataContext as PopupViewModel).Model.ICO_Array[i].ICO_Path;
                    EnDecode.ResoEncode(path, encrypted);
                }
            }
            // Status_Num and Object_Num bound the loops, so Status_Array and each Object_Array
            // must hold at least that many entries. Only IMAGE objects are passed on.
            for (int i = 0; i < (this.DataContext as PopupViewModel).Model.Multi_Status_Info.Status_Num; i++)
            {
                for (int j = 0; j <(this.DataContext as PopupViewModel).Model.Multi_Status_Info.Status_Array[i].Object_Num; j++)
                {
                    if ((this.DataContext as PopupViewModel).Model.Multi_Status_Info.Status_Array[i].Object_Array[j].Object_Type == enumObjectType.IMAGE)
                    {
                        string path = (this.DataContext as PopupViewModel).JournalDataPath + (this.DataContext as PopupViewModel).Model.Multi_Status_Info.Status_Array[i].Object_Array[j].Object_Path;
                        EnDecode.ResoEncode(path, encrypted);
                    }
                }
            }
        }
    }
}
