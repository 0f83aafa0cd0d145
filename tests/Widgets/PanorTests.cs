using CustomControls.Panor;
using Xunit;

namespace CalteDor.Tests.Widgets
{
    public class PanorTests
    {
        [Fact]
        public void DraggingThePanoramaPastEitherEndCarriesOnFromTheOtherEnd()
        {
            var vm = new PanorViewModel(new PanorModel(), @"C:\book\JournalData\");

            vm.Turn = 0.75;
            vm.Turn += 0.5;
            Assert.Equal(0.25, vm.Turn, 10);

            vm.Turn -= 0.5;
            Assert.Equal(0.75, vm.Turn, 10);
        }
    }
}
