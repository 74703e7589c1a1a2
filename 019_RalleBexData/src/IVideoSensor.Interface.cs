/*
 * Defines the members a video sensor exposes: its name and Id, whether it has a reference image
 * and is mapped, the image bytes with their size, and its reference point pairs.
 */
using System.Windows;
using System.Collections.Generic;

using WSManager;

namespace RalleBex.Data
{
    public interface IVideoSensor
    {
        string Name { get; set; }
        uint Id { get; set; }
        bool HasRefImage { get; set; }
        bool IsMapped { get; set; }
        byte[] ReferenceImage { get; set; }
        Size RefImageSize { get; set; }
        List<ReferencePointsPair> ReferencePoints { get; set; }
    }
}
