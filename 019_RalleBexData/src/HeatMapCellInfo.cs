/*
 * Describes one cell of a heat-map grid in normalized 0 to 1 coordinates, together with per-cell
 * tracking state and a colour. The tracking state covers an object count, accumulated time, first
 * start time, last instance and a metadata list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace RalleBex.Data
{
    public class HeatMapCellInfo : DependencyObject
    {
        public HeatMapCellInfo()
        {
            Init();
        }

        public HeatMapCellInfo(int ind, int cols, int rows)
        {
            Init();
            int line = ind / cols;
            int col = ind - (line * cols);

            float colWidth = 1f / cols;
            float rowHeight = 1f / rows;

            Top = line * rowHeight;
            Bottom = Top + rowHeight;
            Left = col * colWidth;
            Right = Left + colWidth;

            // Corners run top-left, bottom-left, bottom-right, top-right.
            CellPolygon = new Point[]{
                new Point(Left, Top),
                new Point(Left, Bottom),
                new Point(Right, Bottom),
                new Point(Right, Top)
            };
        }

        /// <summary>
        /// Shared by both constructors. CountForRule is not set here and stays null until assigned.
        /// </summary>
        private void Init()
        {
            ObjectCount = 0;
            CellHeat = Color.FromRgb(255, 147, 41);
            FirstObjectStartTime = null;
            Visited = false;
            AccumulatedTime = new TimeSpan();
            MetadataList = new List<ObjectMetaDataInfoHeatMap>();
            LastInstance = null;
        }

        /// <summary>
        /// Set only by the indexed constructor; it is null after the parameterless one.
        /// </summary>
        public Point[] CellPolygon { get; private set; }
        public List<ObjectMetaDataInfoHeatMap> MetadataList { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
        public float Left { get; set; }
        public float Right { get; set; }
        public TimeSpan AccumulatedTime { get; set; }
        public bool Visited { get; set; }
        public DateTime? FirstObjectStartTime { get; set; }
        public WSManager.ViGateway.QueryResultObjectInstance LastInstance { get; set; }

        public Dictionary<uint, bool> CountForRule { get; set; }
        public uint ObjectCount { get; set; }
        public Color CellHeat { get; set; }
    }
}
