// Stand-in for DevExpress.Xpf.Core.DXTabControl: WPF's TabControl whose ItemHeaderTemplate shows an
// item's header and ItemTemplate its content; View holds the view that XAML sets (headers are laid
// out as in TabControl).
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class DXTabControl : TabControl
    {
        public static readonly DependencyProperty ItemHeaderTemplateProperty =
            DependencyProperty.Register(nameof(ItemHeaderTemplate), typeof(DataTemplate), typeof(DXTabControl));

        public DataTemplate ItemHeaderTemplate
        {
            get { return (DataTemplate)GetValue(ItemHeaderTemplateProperty); }
            set { SetValue(ItemHeaderTemplateProperty, value); }
        }

        /// <summary>
        /// The view that XAML sets; the stand-in lays out tab headers as TabControl does.
        /// </summary>
        public TabControlStretchView View { get; set; }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is TabItem tabItem && !ReferenceEquals(tabItem, item))
            {
                tabItem.HeaderTemplate = ItemHeaderTemplate;
                tabItem.ContentTemplate = ItemTemplate;
            }
        }
    }
}
