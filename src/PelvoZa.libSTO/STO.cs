/*
 * Plain data carriers returned by the service's rule methods, most of them dictionaries keyed by
 * integer IDs. Several request types are filled in by the caller and sent back: the rules copy the
 * box and shape fields into their SQL, write the result field and return the same object. The
 * Timestamp fields let a caller skip a large download when its cached copy is current.
 */
using System;
using System.Collections.Generic;
using PelvoZa.libSvDTO;

namespace PelvoZa.libSTO
{
    public class StructureSTO
    {
        public FileInfoDTO FileInfo;
    }

    public class CensusGeometrySTO
    {
        public DateTime Timestamp;
        /// <summary>
        /// Left null when the caller's timestamp is not older than Timestamp.
        /// </summary>
        public byte[] Geometry;
    }

    public class DistrictPlanTypeSTO
    {
        public DateTime Timestamp;
        /// <summary>
        /// Left null under the same rule as the census geometry: only a client strictly older than
        /// Timestamp receives it.
        /// </summary>
        public Dictionary<string, int> PlanTypes;
    }

    public class LayerSTO
    {
        public Dictionary<int, string> Layers;
    }

    public class FileSTO
    {
        public byte[] Content;
    }

    public class FileInfoSTO
    {
        public List<FileInfoDTO> Files;
    }

    public class DistrictShapeSTO
    {
        public int DistrictID;
        public string Wkt;
    }

    public class DistrictShapeClippedSTO
    {
        public int DistrictID;
        public string Wkt;
        /// <summary>
        /// Clipping box edges: West and South become the lower-left corner of the envelope, East
        /// and North the upper-right.
        /// </summary>
        public double North;
        public double East;
        public double South;
        public double West;
    }

    public class ShapeUogidSTO
    {
        public int DistrictID;
        public List<int> RegionIDs;
    }

    public class DistrictDataSummarySTO
    {
        public int DistrictID;
        public Dictionary<int, double> Values;
    }

    public class ACSDistrictSummaryReportSTO
    {
        public int DistrictID;
        public Dictionary<int, double> Values;
    }

    public class ACSDistrictSummaryReportDefinitionSTO
    {
        public Dictionary<int, string> Tables;
    }

    public class RegionDataListSTO
    {
        public Dictionary<int, double> Values;
    }

    public class RegionIDsSTO
    {
        public List<int> RegionIDs;
    }

    public class RegionShapesInViewSTO
    {
        public int LayerID;
        public double North;
        public double East;
        public double South;
        public double West;
        /// <summary>
        /// Filled by the rule from the region table; LayerID and the four edges are the query.
        /// </summary>
        public Dictionary<int, string> Shapes;
    }

    public class RegionsShapesSTO
    {
        public Dictionary<int, string> Shapes;
    }

    public class LayerRegionsDataSTO
    {
        /// <summary>
        /// Outer key is a target region ID, inner key a data entry ID, and the value is the summed
        /// data.
        /// </summary>
        public Dictionary<int, Dictionary<int, double>> Values;
    }

    public class DataDictionaryPartSTO
    {
        public Dictionary<int, string> Parts;
    }

    public class DataDictionaryDenominatorSTO
    {
        /// <summary>
        /// Maps an entry ID to the entry ID used as its denominator.
        /// </summary>
        public Dictionary<int, int> Denominators;
    }

    public class DataDictionarySTO
    {
        public Dictionary<int, string> Names;
        /// <summary>
        /// Shares its keys with Names, since both are built from the same query rows.
        /// </summary>
        public Dictionary<int, int> Parts;
    }
}
