/*
 * A 3D visual that also carries a settable name and tag object.
 */
using System.Windows.Media.Media3D;

namespace Bridge_WPF.UserControls
{
    public class ModelVisual3DWithName : ModelVisual3D
    {
        public string Name { get; set; }

        public object Tag { get; set; }
    }
}
