// Stand-in for DevExpress.Mvvm.UI.Interactivity.Interaction: the attached Behaviors collection of an
// element (XAML adds to it); each behavior added is attached to the element.
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    public static class Interaction
    {
        /// <summary>
        /// Registered under another name, so that XAML reaches the collection through GetBehaviors.
        /// </summary>
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject d)
        {
            var behaviors = (BehaviorCollection)d.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(d);
                d.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
