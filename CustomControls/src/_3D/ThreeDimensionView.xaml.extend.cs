using CustomControls.Common;
using System.CodeDom.Compiler;



using System.Windows;
using System.Windows.Controls;

using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Media3D;

namespace CustomControls._3D
{
}
