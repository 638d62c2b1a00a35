/*
 * Runs the service's queries against a PostgreSQL database with PostGIS functions, each public
 * method sending one SQL statement through Db and wrapping the result in a transfer object.
 * Db.Rows binds arguments positionally as @p0, @p1 and so on, so the argument order in every call
 * must match the placeholders in its SQL. ID and layer lists arrive as comma-separated strings,
 * sometimes gzip-compressed, and geometry travels as WKT text both ways. The startup calls compare
 * a client timestamp with the stored one and return bulky content only when the client is out of
 * date.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Npgsql;
using PelvoZa.libSTO;
using PelvoZa.libSvDTO;

namespace PelvoZa.libServiceBusinessRules
{
    static class Db
    {
        /// <summary>
        /// Opens a fresh adapter on the "map" connection string for every call; Fill opens and
        /// closes the connection itself. Returns every row of the result as an array, empty when
        /// nothing matches.
        /// </summary>
        public static DataRow[] Rows(string sql, params object[] args)
        {
            var adapter = new NpgsqlDataAdapter(sql, ConfigurationManager.ConnectionStrings["map"].ConnectionString);
            // Argument i becomes parameter p{i}, so a call with ("... where a = @p0", 5) binds 5
            // to @p0.
            for (int i = 0; i < args.Length; i++)
                adapter.SelectCommand.Parameters.AddWithValue("p" + i, args[i]);
            var table = new DataTable();
            adapter.Fill(table);
            return table.Select();
        }

        /// <summary>
        /// Column 0 becomes the key and column 1 the value. The casts unbox, so the database types
        /// must map exactly to K and V, and a repeated key makes ToDictionary throw.
        /// </summary>
        public static Dictionary<K, V> Map<K, V>(string sql, params object[] args) => Rows(sql, args).ToDictionary(r => (K)r[0], r => (V)r[1]);

        /// <summary>
        /// Turns "1, 2,3" into {1, 2, 3}; int.Parse accepts surrounding spaces, but an empty string
        /// or empty item throws FormatException.
        /// </summary>
        public static int[] Split(string list) => list.Split(',').Select(int.Parse).ToArray();

        /// <summary>
        /// Gzip-decompresses the bytes and reads them as text, the reverse of the tests' Zip
        /// helper.
        /// </summary>
        public static string Unzip(byte[] zip) => new StreamReader(new GZipStream(new MemoryStream(zip), CompressionMode.Decompress)).ReadToEnd();
    }

    public static class CensusGeometry
    {
        public static CensusGeometrySTO GetCensusGeometry(DateTime clientFileTimestamp)
        {
            // Reads only the first row; an empty table makes the [0] index throw.
            var row = Db.Rows("select updated, content from census_geometry")[0];
            var sto = new CensusGeometrySTO { Timestamp = (DateTime)row[0] };
            // Strictly older only: a client holding exactly the stored timestamp gets the
            // timestamp back with Geometry left null.
            if (clientFileTimestamp < sto.Timestamp)
                sto.Geometry = (byte[])row[1];
            return sto;
        }
    }

    public static class DistrictPlanTypes
    {
        public static DistrictPlanTypeSTO GetDistrictPlanTypes(DateTime clientFileTimestamp)
        {
            var rows = Db.Rows("select name, districts, updated from plan_type");
            // Newest updated value across all plan types; with no rows DefaultIfEmpty yields
            // DateTime.MinValue, which no client timestamp is below, so PlanTypes stays null.
            var sto = new DistrictPlanTypeSTO { Timestamp = rows.Select(r => (DateTime)r[2]).DefaultIfEmpty().Max() };
            if (clientFileTimestamp < sto.Timestamp)
                sto.PlanTypes = rows.ToDictionary(r => (string)r[0], r => (int)r[1]);
            return sto;
        }
    }

    public static class AppLayers
    {
        public static LayerSTO GetLayers() => new LayerSTO { Layers = Db.Map<int, string>("select id, name from layer") };
    }

    public static class File
    {
        /// <summary>
        /// An unknown directory yields an empty list rather than null.
        /// </summary>
        public static FileInfoSTO GetBlobFileInfo(string directoryName) => new FileInfoSTO { Files = Db.Rows("select directory, name, updated from cloud_file where directory = @p0", directoryName)
            .Select(r => new FileInfoDTO { DirectoryName = (string)r[0], FileName = (string)r[1], Updated = (DateTime)r[2] }).ToList() };

        /// <summary>
        /// Indexes the first row directly, so a missing file throws instead of returning empty
        /// content.
        /// </summary>
        public static FileSTO GetCloudFile(FileInfoDTO fileToGet) => new FileSTO { Content = (byte[])Db.Rows("select content from cloud_file where directory = @p0 and name = @p1", fileToGet.DirectoryName, fileToGet.FileName)[0][0] };
    }

    public static class DistrictShape
    {
        public static DistrictShapeSTO GetDistrictShape(byte[] compressedShapeList, int districtID) => new DistrictShapeSTO { DistrictID = districtID,
            Wkt = (string)Db.Rows("select st_astext(st_union(st_geomfromtext(w))) from unnest(@p0) w", (object)Db.Unzip(compressedShapeList).Split(';'))[0][0] };

        /// <summary>
        /// st_makeenvelope takes xmin, ymin, xmax, ymax, hence West, South, East, North. Overwrites
        /// Wkt on the passed object and returns it.
        /// </summary>
        public static DistrictShapeClippedSTO GetDistrictShapeClipped(DistrictShapeClippedSTO sto)
        {
            sto.Wkt = (string)Db.Rows("select st_astext(st_intersection(st_geomfromtext(@p0), st_makeenvelope(@p1, @p2, @p3, @p4)))", sto.Wkt, sto.West, sto.South, sto.East, sto.North)[0][0];
            return sto;
        }
    }

    public static class ShapeUogIDs
    {
        /// <summary>
        /// A region counts when a point on its surface lies inside any of the ';'-separated shapes;
        /// distinct drops regions matched by more than one shape, and the list comes back sorted by
        /// ID.
        /// </summary>
        public static ShapeUogidSTO GetShapeUogIDs(string iWktList, int iLayerID, int iDistrictID) => new ShapeUogidSTO { DistrictID = iDistrictID,
            RegionIDs = Db.Rows("select distinct id from region, unnest(@p1) w where layer = @p0 and st_contains(st_geomfromtext(w), st_pointonsurface(geom)) order by id", iLayerID, iWktList.Split(';')).Select(r => (int)r[0]).ToList() };
    }

    public static class BoundingBoxRegions
    {
        const string InView = " from region where layer = @p0 and st_intersects(geom, st_makeenvelope(@p1, @p2, @p3, @p4)) order by id";

        /// <summary>
        /// Arguments are reordered from the north-first signature to the west-first placeholder
        /// order.
        /// </summary>
        public static RegionIDsSTO GetRegionIDsInView(int layerID, double iNorth, double iEast, double iSouth, double iWest) => new RegionIDsSTO { RegionIDs = Db.Rows("select id" + InView, layerID, iWest, iSouth, iEast, iNorth).Select(r => (int)r[0]).ToList() };

        public static RegionShapesInViewSTO GetRegionShapesInView(RegionShapesInViewSTO sto)
        {
            sto.Shapes = Db.Map<int, string>("select id, st_astext(geom)" + InView, sto.LayerID, sto.West, sto.South, sto.East, sto.North);
            return sto;
        }

        /// <summary>
        /// Simplify tolerance halves with each zoom step: zoom 0 gives 360/256 = 1.40625 and zoom
        /// 10 gives 360/262144, about 0.00137. IDs not found on the layer are simply absent from
        /// Shapes.
        /// </summary>
        public static RegionsShapesSTO GetRegionListShapes(double zoomLevel, int iTargetLayerID, List<int> iRegionIDList) => new RegionsShapesSTO { Shapes = Db.Map<int, string>(
            "select id, st_astext(st_simplify(geom, @p2)) from region where layer = @p0 and id = any(@p1)", iTargetLayerID, iRegionIDList.ToArray(), 360 / (256 * Math.Pow(2, zoomLevel))) };

        /// <summary>
        /// Each target region sums the data of every source-layer region whose surface point lies
        /// inside it, for the listed entries only. Rows grouped by target ID form the outer
        /// dictionary, so targets with no matching data are absent.
        /// </summary>
        public static LayerRegionsDataSTO GetRegionListData(int iTargetLayerID, List<int> iRegionIDList, string iSourceLayerIDList, string iDictionaryIDList) => new LayerRegionsDataSTO { Values = Db.Rows(
            "select t.id, d.entry, sum(d.value) from region t join region s on s.layer = any(@p2) and st_contains(t.geom, st_pointonsurface(s.geom)) join region_data d on d.layer = s.layer and d.region = s.id where t.layer = @p0 and t.id = any(@p1) and d.entry = any(@p3) group by t.id, d.entry",
            iTargetLayerID, iRegionIDList.ToArray(), Db.Split(iSourceLayerIDList), Db.Split(iDictionaryIDList)).GroupBy(r => (int)r[0]).ToDictionary(g => g.Key, g => g.ToDictionary(r => (int)r[1], r => (double)r[2])) };
    }

    public static class RegionData
    {
        public static RegionDataListSTO GetRegionDataList(int iLayerID, int iRegionID) => new RegionDataListSTO { Values = Db.Map<int, double>("select entry, value from region_data where layer = @p0 and region = @p1", iLayerID, iRegionID) };
    }

    public static class DistrictDataSummary
    {
        public static DistrictDataSummarySTO GetDistrictDataSummary(int iDistrictID, byte[] compressediRegionIDList, string iSourceLayerIDList, string iDictionaryIDList) => new DistrictDataSummarySTO { DistrictID = iDistrictID,
            Values = Sum("e.id", compressediRegionIDList, iSourceLayerIDList, Db.Split(iDictionaryIDList)) };

        /// <summary>
        /// key is spliced into the SQL as the column to filter on, e.id or e.acs_table, and keys
        /// must be an array of the matching type. Sums run over all listed layers and regions and
        /// are grouped by entry ID, so results stay keyed by entry ID either way; a compressed "1"
        /// selects region 1 only.
        /// </summary>
        internal static Dictionary<int, double> Sum(string key, byte[] compressediRegionIDList, string iSourceLayerIDList, Array keys) => Db.Map<int, double>(
            "select e.id, sum(d.value) from region_data d join data_entry e on e.id = d.entry where d.layer = any(@p0) and d.region = any(@p1) and " + key + " = any(@p2) group by e.id",
            Db.Split(iSourceLayerIDList), Db.Split(Db.Unzip(compressediRegionIDList)), keys);
    }

    public static class Report
    {
        /// <summary>
        /// Table names are split on ',' without trimming, so any spaces stay part of each name.
        /// </summary>
        public static ACSDistrictSummaryReportSTO GetACSDistrictDataSummary(int iDistrictID, byte[] compressediRegionIDList, string iSourceLayerID, string iTableIDList) => new ACSDistrictSummaryReportSTO { DistrictID = iDistrictID,
            Values = DistrictDataSummary.Sum("e.acs_table", compressediRegionIDList, iSourceLayerID, iTableIDList.Split(',')) };

        /// <summary>
        /// Only entries with an acs_table value appear, keyed by entry ID.
        /// </summary>
        public static ACSDistrictSummaryReportDefinitionSTO GetACSReportDefinition() => new ACSDistrictSummaryReportDefinitionSTO { Tables = Db.Map<int, string>("select id, acs_table from data_entry where acs_table is not null") };
    }

    public static class DataDictionary
    {
        public static DataDictionaryPartSTO GetDataDictionaryParts() => new DataDictionaryPartSTO { Parts = Db.Map<int, string>("select id, name from data_part") };

        /// <summary>
        /// Entries without a denominator are left out.
        /// </summary>
        public static DataDictionaryDenominatorSTO GetDataDictionaryDenominators(string iDataPartIDList) => new DataDictionaryDenominatorSTO { Denominators = Db.Map<int, int>("select id, denominator from data_entry where part = any(@p0) and denominator is not null", Db.Split(iDataPartIDList)) };

        public static DataDictionarySTO GetLayerDataDictionary(int layerID)
        {
            var rows = Db.Rows("select id, name, part from data_entry where layer = @p0", layerID);
            // Both maps take their keys from the same rows, so a repeated entry ID throws.
            return new DataDictionarySTO { Names = rows.ToDictionary(r => (int)r[0], r => (string)r[1]), Parts = rows.ToDictionary(r => (int)r[0], r => (int)r[2]) };
        }
    }
}
