using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace VI_Layout_Control
{
    /// <summary>
    /// Shows a see-through image of the dragged element over the drag scope, placed at
    /// LeftOffset/TopOffset (the mouse position in the scope).
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly Rectangle Child_;
        private double LeftOffset_;
        private double TopOffset_;

        public DragAdorner(UIElement owner, UIElement adornElement, bool useVisualBrush, double opacity)
            : base(owner)
        {
            Child_ = new Rectangle();
            // The size is taken once, from the element's current render size. Later resizes of the
            // element are not followed.
            Child_.Width = adornElement.RenderSize.Width;
            Child_.Height = adornElement.RenderSize.Height;
            // A VisualBrush paints the live element, so the image follows changes to its look.
            Child_.Fill = useVisualBrush ? (Brush)new VisualBrush(adornElement) : Brushes.Gray;
            Child_.Opacity = opacity;
            Child_.IsHitTestVisible = false;
            // Neither the rectangle nor the adorner takes hits, so the element under the mouse
            // still gets the drag-over and drop events.
            IsHitTestVisible = false;
            AddVisualChild(Child_);
        }

        public double LeftOffset
        {
            get { return LeftOffset_; }
            set
            {
                LeftOffset_ = value;
                UpdatePosition();
            }
        }

        public double TopOffset
        {
            get { return TopOffset_; }
            set
            {
                TopOffset_ = value;
                UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            AdornerLayer layer = Parent as AdornerLayer;
            if (layer != null)
            {
                // Update makes the layer ask GetDesiredTransform again, so the new offsets take
                // effect. Before the adorner is in a layer, nothing moves.
                layer.Update(AdornedElement);
            }
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // The offset is applied after the layer's own transform, i.e. in the layer's
            // coordinates.
            result.Children.Add(new TranslateTransform(LeftOffset_, TopOffset_));
            return result;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return Child_;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            Child_.Measure(constraint);
            return Child_.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The child sits at the origin. All positioning comes from the transform.
            Child_.Arrange(new Rect(Child_.DesiredSize));
            return finalSize;
        }
    }
}
