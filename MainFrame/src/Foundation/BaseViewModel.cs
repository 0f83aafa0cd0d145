/*
 * Declares PropertyChanged for bindings, but nothing in this class raises it.
 */
using System.ComponentModel;

namespace MainFrame.Foundation
{
    /// <summary>
    /// 视图模型基类
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
