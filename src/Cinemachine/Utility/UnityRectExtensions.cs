using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>
    /// Extensions for operations on Unity rects.
    /// </summary>
    public static class UnityRectExtensions
    {
        /// <summary>
        /// Make the rectangle bigger (or smaller) by a given amount on all sides.
        /// </summary>
        /// <param name="r">Initial rectangle</param>
        /// <param name="delta">Amount by which to modify the rectangle sides</param>
        /// <returns>Inflated or deflated copy of the original</returns>
        public static Rect Inflated(this Rect r, Vector2 delta)
        {
            // delta is added on every side, so width and height grow by twice delta. For example,
            // 10x4 at (0,0) with delta (1,1) becomes 12x6 at (-1,-1). A negative delta shrinks the
            // rect.
            return new Rect(
                r.xMin - delta.x, r.yMin - delta.y,
                r.width + delta.x * 2f, r.height + delta.y * 2f);
        }
    }
}
