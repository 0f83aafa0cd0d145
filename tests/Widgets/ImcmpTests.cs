/*
 * Checks that ImcmpViewModel.Image_Names turns bare names into full paths and writes an empty list
 * back as an empty Image_Name.
 */
using System.Collections.Generic;
using CustomControls.Imcmp;
using Xunit;

namespace CalteDor.Tests.Widgets
{
    public class ImcmpTests
    {
        private static ImcmpViewModel NewViewModel()
        {
            // The initial comma-separated Image_Name is replaced by the assignments in each test.
            var vm = new ImcmpViewModel(new ImCmpModel { Image_Directory = "Images", Image_Name = "x.png,y.png" });
            vm.JournalDataPath = @"C:\Book\";
            return vm;
        }

        [Fact]
        public void AssignedImageNamesReadBackAsFullPaths()
        {
            ImcmpViewModel vm = NewViewModel();

            vm.Image_Names = new List<string> { "before.png", "after.png" };

            // Each name reads back as JournalDataPath, then Image_Directory, then the name:
            // C:\Book\ + Images + \before.png.
            Assert.Equal(new[] { @"C:\Book\Images\before.png", @"C:\Book\Images\after.png" }, vm.Image_Names);
        }

        [Fact]
        public void AssigningNoImageNamesLeavesNoName()
        {
            ImcmpViewModel vm = NewViewModel();

            vm.Image_Names = new List<string>();

            Assert.Equal("", vm.Model.Image_Name);
        }
    }
}
