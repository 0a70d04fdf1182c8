using System;
using Android.Webkit;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ObroMex.Droid.CustomBinding
{
    /// <summary>
    /// Loads the bound address into a WebView; an empty address or the page already shown is
    /// skipped.
    /// </summary>
    public class WebViewUrlTargetBinding : MvxAndroidTargetBinding
    {
        public WebViewUrlTargetBinding(WebView target)
            : base(target)
        {
        }

        public override Type TargetType => typeof(string);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            var webView = target as WebView;
            var url = value?.ToString();
            if (webView != null && !string.IsNullOrEmpty(url) && webView.Url != url)
            {
                webView.LoadUrl(url);
            }
        }
    }
}
