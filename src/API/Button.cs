/*
 * Menu entry built by ApiHelper; Image receives the API button's Icon.
 */
using System;

namespace Assets.Scripts.API
{
    public class Button
    {
        public Guid Id { get; set; }
        public string Image { get; set; }
        public ButtonType Type { get; set; }
        public string Text { get; set; }
    }
}
