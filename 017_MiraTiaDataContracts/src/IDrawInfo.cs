/*
 * Extends the selectable drawing with points that may form a polygon, a zone type, a crossing
 * direction and a paint brush; the points are System.Drawing.PointF values, while the colour is a
 * WPF Brush.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Media;
using MiraTia.Data.Contracts.Common_Data;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{
    public interface IDrawInfo: IDrawingInfo {

        ObservableCollection<PointF> Polygon { get; set;}

        bool IsPolygon { get; set; }

        System.Windows.Media.Brush DrawColor { get; set; }

        CommonEnums.RuleCrossingDirection RuleCrossingDirection { get; set; }

        ZoneType ZoneType { get; set; }
    }
}
