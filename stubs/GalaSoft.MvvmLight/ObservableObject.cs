// Stand-in for MvvmLight's ObservableObject: INotifyPropertyChanged with the RaisePropertyChanged forms
// that the project's view models call (no argument from a setter, a name, an expression).
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace GalaSoft.MvvmLight
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given property; without an argument, for the calling property.
        /// </summary>
        public virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged for the property that the expression names: RaisePropertyChanged(() => Name).
        /// </summary>
        public virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException(nameof(propertyExpression));
            }
            RaisePropertyChanged(GetPropertyName(propertyExpression));
        }

        private static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            Expression body = propertyExpression.Body;
            if (body is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
            {
                body = unary.Operand;
            }
            if (body is MemberExpression member)
            {
                return member.Member.Name;
            }
            throw new ArgumentException("The expression must name a property, as in () => Name.", nameof(propertyExpression));
        }
    }
}
