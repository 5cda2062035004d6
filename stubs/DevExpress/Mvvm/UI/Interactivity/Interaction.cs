// Stand-in for DevExpress.Mvvm.UI.Interactivity.Interaction: the attached Behaviors collection that
// XAML fills (<dxmvvm:Interaction.Behaviors>); made on first use and attached to its element.
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    public static class Interaction
    {
        // Registered under another name than "Behaviors", so that XAML adds to the collection that
        // GetBehaviors makes instead of setting a new one.
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("BehaviorsInternal", typeof(BehaviorCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject d)
        {
            var behaviors = (BehaviorCollection)d.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                d.SetValue(BehaviorsProperty, behaviors);
                behaviors.Attach(d);
            }
            return behaviors;
        }
    }
}
