using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Newtonsoft.Json;

namespace Solridor.com
{
    /// <summary>
    /// One friend in the Friends grid, read from friends.json beside the program.
    /// </summary>
    public class FriendsClass
    {
        public string Name { get; set; }
        public string Position { get; set; }
        // A blank placeholder picture.
        public ImageSource ImageSource { get; } = new BitmapImage();

        /// <summary>
        /// Up to numberOfContacts friends, in groups keyed by the first letter of the name, in
        /// alphabetical order.
        /// </summary>
        public static ObservableCollection<GroupInfoList> GetContactsGrouped(int numberOfContacts)
        {
            var friends = JsonConvert.DeserializeObject<List<FriendsClass>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "friends.json")));
            return new ObservableCollection<GroupInfoList>(friends.Take(numberOfContacts)
                .GroupBy(f => f.Name.Substring(0, 1).ToUpperInvariant())
                .OrderBy(g => g.Key, StringComparer.Ordinal)
                .Select(g => new GroupInfoList(g) { Key = g.Key }));
        }
    }

    /// <summary>
    /// A group of friends under its header, Key.
    /// </summary>
    public class GroupInfoList : List<object>
    {
        public GroupInfoList(IEnumerable<object> items) : base(items) { }

        public string Key { get; set; }
    }
}
