using System.Windows;

namespace TorveNo
{
    /// <summary>
    /// A freezable proxy used to expose an (inheritance) context element to the binding engine (eg in dynamic columns).
    /// </summary>
    public class BindingProxy : Freezable
    {
        #region Construction

        /// <summary>
        /// Freezable requires this factory. It is used when the proxy is cloned.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        #region Proxy properties

        /// <summary>
        /// Typed as object and null by default, so any bound value can pass through.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new PropertyMetadata(null));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        #endregion
    }
}
