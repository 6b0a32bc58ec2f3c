/*
 * Raises PropertyChanged with a property name read from a lambda; for example,
 * OnPropertyChanged(() => NextEnabled) raises "NextEnabled".
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace DorreRel.Utilities {

    public class PropertyHandler : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged<T>(Expression<Func<T>> expr) {
            // With no subscribers the expression is never inspected, so a malformed one throws
            // only once something listens.
            if (this.PropertyChanged != null) {
                var name = GetPropertyName(expr);
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        private static string GetPropertyName<T>(Expression<Func<T>> method) {
            if (method == null) throw new ArgumentNullException("method");
            var body = method.Body;
            MemberExpression mem;
            // A value-typed property read as object arrives as a Convert node wrapped around the
            // member access.
            if (body.NodeType == ExpressionType.Convert) { // for T is object,bool
                mem = (body as UnaryExpression).Operand as MemberExpression;
            }
            else if (body.NodeType == ExpressionType.MemberAccess) {
                mem = body as MemberExpression;
            }
            else {
                throw new ArgumentException("method");
            }

            if (mem == null) throw new ArgumentException("method");
            return mem.Member.Name;
        }
    }
}
