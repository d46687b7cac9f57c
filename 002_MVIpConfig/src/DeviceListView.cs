using System.Collections;
using System.Collections.Generic;
using MVIpConfig.TreeListview;

namespace MVIpConfig
{
    /// <summary>
    /// One row of the device list: an adapter, with its cameras as Children.
    /// </summary>
    public class DeviceListView
    {
        public string Name { get; set; }
        public string UserID { get; set; }
        public string Serial { get; set; }
        public string Status { get; set; }
        public string Version { get; set; }
        public string MAC { get; set; }
        public string IP { get; set; }
        public string Subnet { get; set; }
        public string Configuration { get; set; }
        public DeviceInfoState status { get; set; }
        public List<DeviceListView> Children { get; } = new List<DeviceListView>();
    }

    /// <summary>
    /// The tree of the device list for TreeList.Model: the adapters are Root's children.
    /// </summary>
    public class DeviceListViewModel : ITreeModel
    {
        public DeviceListView Root { get; } = new DeviceListView();

        public IEnumerable GetChildren(object parent)
        {
            return ((parent as DeviceListView) ?? Root).Children;
        }
    }
}
