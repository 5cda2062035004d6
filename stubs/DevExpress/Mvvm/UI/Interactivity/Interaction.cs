// Stand-in for DevExpress.Mvvm.UI.Interactivity.Interaction: the attached Behaviors collection that XAML
// fills (<dxmvvm:Interaction.Behaviors>), made and attached on first use.
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsInternalProperty =
            DependencyProperty.RegisterAttached("BehaviorsInternal", typeof(BehaviorCollection), typeof(Interaction),
                new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject d)
        {
            var behaviors = (BehaviorCollection)d.GetValue(BehaviorsInternalProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                d.SetValue(BehaviorsInternalProperty, behaviors);
                behaviors.Attach(d);
            }
            return behaviors;
        }
    }
}
