/*
 * Checks that InfinityScrollView keeps only as many row objects as its viewport needs, renames and
 * moves those same objects as the content scrolls, and drops the extra ones when the count
 * shrinks. MakeList builds the list under an inactive root so that it comes up with its prefab and
 * ScrollRect parts already set. ScrollTo sets a content position and raises the scroll event.
 * Names reads the children in numeric order of their names. FrameLoop is reset before each test,
 * so no frame state carries over between tests.
 */
using System.Linq;
using CommonLib.UI.UGUILibrary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UIFramework
{
    [Collection("Engine")]
    public class InfinityScrollViewTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test in the
        /// class.
        /// </summary>
        public InfinityScrollViewTests() { FrameLoop.Reset(); }

        // A 350-high view over 100-high rows, as a list prefab would hold it.
        static InfinityScrollView MakeList()
        {
            var row = new GameObject("row", typeof(RectTransform));
            row.GetComponent<RectTransform>().sizeDelta = new Vector2(300f, 100f);
            // The row stays inactive, so the copy kept as the prefab takes no part in layout or
            // updates.
            row.AddComponent<InfinityBaseItem>();
            row.SetActive(false);

            var root = new GameObject("list", typeof(RectTransform));
            // Unity runs Awake on added components only once their object is active, so the list
            // starts up at the last step, after its prefab and references are set.
            root.SetActive(false);
            var scrollRect = root.AddComponent<ScrollRect>();
            var viewport = new GameObject("Viewport", typeof(RectTransform)).GetComponent<RectTransform>();
            viewport.SetParent(root.transform, false);
            // At 350 high the viewport shows three and a half 100-high rows.
            viewport.sizeDelta = new Vector2(300f, 350f);
            var content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
            content.SetParent(viewport, false);
            scrollRect.viewport = viewport;
            scrollRect.content = content;
            var list = root.AddComponent<InfinityScrollView>();
            list.prefab = row;
            root.SetActive(true);
            return list;
        }

        static void ScrollTo(InfinityScrollView list, float y)
        {
            list.scrollRect.content.anchoredPosition = new Vector2(0f, y);
            // The listener is called directly with a fixed normalized value, so each call reacts
            // to exactly the y just set.
            list.scrollRect.onValueChanged.Invoke(new Vector2(0f, 1f));
        }

        static string[] Names(Transform content)
        {
            // Substring(5) strips "item_" so the sort is numeric, item_2 before item_10; the test
            // makes no assumption about the order of the children.
            return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).name).OrderBy(n => int.Parse(n.Substring(5))).ToArray();
        }

        [Fact]
        public void LongListHasItemsOnlyForTheViewAndRepointsThemOnScroll()
        {
            var list = MakeList();
            var content = list.scrollRect.content;

            list.Setup(20);

            // Three and a half rows fit: four visible plus one more at each end.
            Assert.Equal(6, content.childCount);
            // Twenty rows of 100 give 2000.
            Assert.Equal(2000f, content.sizeDelta.y);
            Assert.Equal(new[] { "item_0", "item_1", "item_2", "item_3", "item_4", "item_5" }, Names(content));
            // Row i sits at -100 × i, so item_3 is at -300.
            Assert.Equal(-300f, content.Find("item_3").localPosition.y);
            var objects = Enumerable.Range(0, 6).Select(i => content.GetChild(i).gameObject).ToArray();

            // floor(1050 / 100) = 10 is the first row in the list, and the six objects take rows
            // 10 to 15.
            ScrollTo(list, 1050f);
            Assert.Equal(new[] { "item_10", "item_11", "item_12", "item_13", "item_14", "item_15" }, Names(content));
            Assert.Equal(-1200f, content.Find("item_12").localPosition.y);
            var row12 = content.Find("item_12").gameObject;

            // One row further only the row that left the top moves to the bottom.
            ScrollTo(list, 1150f);
            Assert.Equal(new[] { "item_11", "item_12", "item_13", "item_14", "item_15", "item_16" }, Names(content));
            // The same GameObject still holds item_12, so the list reused it and did not reassign
            // every row.
            Assert.Same(row12, content.Find("item_12").gameObject);
            // item_16 sits at -100 × 16 = -1600.
            Assert.Equal(-1600f, content.Find("item_16").localPosition.y);

            // The end of the list keeps the last six entries.
            ScrollTo(list, 1650f);
            // floor(1650 / 100) = 16 would point past row 19, so the window is held at the last
            // six rows, 14 to 19.
            Assert.Equal(new[] { "item_14", "item_15", "item_16", "item_17", "item_18", "item_19" }, Names(content));
            Assert.Equal(6, content.childCount);
            // All six objects are the ones made by the first Setup, so the scrolling created no
            // new rows.
            Assert.True(Enumerable.Range(0, 6).All(i => objects.Contains(content.GetChild(i).gameObject)));
        }

        [Fact]
        public void ShorterCountDropsTheSurplusItemsAndKeepsThePosition()
        {
            var list = MakeList();
            var content = list.scrollRect.content;
            list.Setup(20);
            ScrollTo(list, 1050f);

            list.Setup(3);
            // One frame is stepped before the checks, so any work the list leaves for the next
            // frame is counted.
            FrameLoop.Step();

            Assert.Equal(new[] { "item_0", "item_1", "item_2" }, Names(content));
            Assert.Equal(300f, content.sizeDelta.y);
            // The content position stays at 1050 even though the content is now only 300 high.
            Assert.Equal(1050f, content.anchoredPosition.y);
        }
    }
}
