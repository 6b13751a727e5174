/*
 * Checks that Anchor, after one engine frame, sizes a rect from its LayoutElement's preferred
 * size, anchors it top-left and places it beside a target rect on each side. The Engine collection
 * keeps these tests from running in parallel with other tests in that collection.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// An anchored rect is placed next to its target on the chosen side, sized to its preferred
    /// layout size, then offset by its margin.
    /// </summary>
    [Collection("Engine")]
    public class AnchorRulesTests
    {
        /// <summary>
        /// Target at (100, −50), sized 100×30; tooltip 45×20; margin (5, 5). Left: x = 100 − 45 + 5
        /// = 60. Right: x = 100 + 100 + 5 = 205. Top: y = −50 + 20 + 5 = −25. Bottom: y = −50 − 30
        /// + 5 = −75. Otherwise x = 105 and y = −45.
        /// </summary>
        [Theory]
        [InlineData(AnchorType.Left, 60f, -45f)]
        [InlineData(AnchorType.Right, 205f, -45f)]
        [InlineData(AnchorType.Top, 105f, -25f)]
        [InlineData(AnchorType.Bottom, 105f, -75f)]
        public void RectIsPlacedBesideItsTargetPlusMargin(AnchorType side, float x, float y)
        {
            var target = new GameObject("Target", typeof(RectTransform));
            var go = new GameObject("Tooltip", typeof(RectTransform));
            try
            {
                var targetRect = target.GetComponent<RectTransform>();
                targetRect.anchoredPosition = new Vector2(100f, -50f);
                targetRect.sizeDelta = new Vector2(100f, 30f);
                var layout = go.AddComponent<LayoutElement>();
                layout.preferredWidth = 45f;
                layout.preferredHeight = 20f;
                var anchor = go.AddComponent<Anchor>();
                anchor.AnchorType = side;
                anchor.Target = targetRect;
                anchor.Margin = new Vector2(5f, 5f);

                EngineLoop.Frame();

                var rect = go.GetComponent<RectTransform>();
                Assert.Equal(new Vector2(45f, 20f), rect.sizeDelta);
                Assert.Equal(new Vector2(0f, 1f), rect.anchorMin);
                Assert.Equal(new Vector2(x, y), rect.anchoredPosition);
            }
            finally
            {
                Object.DestroyImmediate(go);
                Object.DestroyImmediate(target);
            }
        }
    }
}
