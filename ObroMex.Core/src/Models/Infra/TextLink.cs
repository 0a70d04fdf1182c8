/*
 * Link with a text key, a URL, a click callback, and a flag recording whether it was clicked.
 */
using System;

namespace ObroMex.Core.Models.Infra
{
    public class TextLink
    {
        public string Key { get; set; }
        public string Url { get; set; }
        public Action OnClick { get; set; }
        public bool IsClicked { get; set; }
    }
}
