/*
 * Popup that keeps following its placement target while it is open, and closes itself when the
 * surrounding window loses activation or an enclosing ScrollViewer scrolls. A callback on the
 * IsOpen property subscribes to the window and scroll events when the popup opens and unsubscribes
 * when it closes. Window moves and resizes nudge HorizontalOffset so that the popup recomputes its
 * placement.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace PRIVARA.OrderController.Judgement.Controls
{
    public class FollowablePopup : Popup
    {
        static FollowablePopup()
        {
            // Hooks IsOpenChanged into the inherited IsOpen property, so that subscriptions follow
            // every open and close change.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FollowablePopup), new FrameworkPropertyMetadata(typeof(FollowablePopup)));
            IsOpenProperty.OverrideMetadata(typeof(FollowablePopup), new FrameworkPropertyMetadata(new PropertyChangedCallback(IsOpenChanged)));
        }

        private static void IsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FollowablePopup _this = (FollowablePopup)d;
            UIElement target = _this.PlacementTarget;

            // The two blocks are independent. Going from open to closed runs only the unsubscribe
            // block, and going from closed to open runs only the subscribe block, so handlers are
            // not added twice across open and close cycles.
            if (e.OldValue != null && (bool)e.OldValue == true)
            {
                // The window is looked up again from PlacementTarget. If the target has changed
                // while the popup was open, a different window may be found here.
                Window window = target != null ? Window.GetWindow(target) : null;
                if (window != null)
                {
                    window.LocationChanged -= _this.OnWindowLocationChanged;
                    window.SizeChanged -= _this.OnWindowLocationChanged;
                    window.Deactivated -= _this.OnNeedsToClosePopup;
                }

                // The search starts at the popup itself and walks up its visual parents.
                ScrollViewer sv = _this.GetDependencyObjectFromVisualTree(_this, typeof(ScrollViewer)) as ScrollViewer;
                if (sv != null)
                {
                    sv.ScrollChanged -= _this.OnNeedsToClosePopup;
                }
            }
            if (e.NewValue != null && (bool)e.NewValue == true)
            {
                Window window = target != null ? Window.GetWindow(target) : null;
                if (window != null)
                {
                    window.LocationChanged += _this.OnWindowLocationChanged;
                    window.SizeChanged += _this.OnWindowLocationChanged;
                    window.Deactivated += _this.OnNeedsToClosePopup;
                }

                ScrollViewer sv = _this.GetDependencyObjectFromVisualTree(_this, typeof(ScrollViewer)) as ScrollViewer;
                if (sv != null)
                {
                    sv.ScrollChanged += _this.OnNeedsToClosePopup;
                }
            }
        }

        private void OnWindowLocationChanged(object sender, EventArgs e)
        {
            // Changing HorizontalOffset makes the Popup reposition. Setting it to offset + 1 and
            // then back to the original value forces that recalculation while leaving the offset
            // as it was.
            double offset = this.HorizontalOffset;
            this.HorizontalOffset = offset + 1;
            this.HorizontalOffset = offset;
        }

        private void OnNeedsToClosePopup(object sender, EventArgs e)
        {
            this.IsOpen = false;
        }

        /// <summary>
        /// Returns startObject itself if it already has the requested type, the nearest matching
        /// visual ancestor otherwise, or null when the root is reached without a match.
        /// </summary>
        private DependencyObject GetDependencyObjectFromVisualTree(DependencyObject startObject, Type type)
        {
            DependencyObject parent = startObject;
            while (parent != null)
            {
                if (type.IsInstanceOfType(parent))
                {
                    break;
                }
                else
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
            }

            return parent;
        }
    }
}
