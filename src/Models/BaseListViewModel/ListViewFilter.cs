namespace HelloWorld.Models.BaseListViewModel
{
    /// <summary>
    /// A filter of a list view: the name of what it filters and the value asked for.
    /// </summary>
    public class ListViewFilter
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
