using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;

namespace ValsaTo.Core.Extensions
{
    /// <summary>
    /// Sets a control's property from any thread: the assignment runs on the thread that owns
    /// the control given as the first argument.
    /// </summary>
    public static class ControlPropertyThreadSafe
    {
        public static void SetPropertyThreadSafe<TResult>(this Control @this, Expression<Func<TResult>> property, TResult value)
        {
            var member = (MemberExpression) property.Body;
            var propertyInfo = (PropertyInfo) member.Member;
            var target = member.Expression == null ? null : Expression.Lambda(member.Expression).Compile().DynamicInvoke();

            if (@this.InvokeRequired)
            {
                @this.Invoke(new Action(() => propertyInfo.SetValue(target, value, null)));
            }
            else
            {
                propertyInfo.SetValue(target, value, null);
            }
        }
    }
}
