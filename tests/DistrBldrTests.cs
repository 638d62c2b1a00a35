/*
 * Integration tests that call a running service over HTTP through a WCF channel and check each
 * operation against seeded database contents. Expected values such as names, sums and WKT outputs
 * depend on that data. Compressed inputs are built with Zip so they match what the rules
 * decompress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.ServiceModel;
using System.Text;
using PelvoZa.libSTO;
using Xunit;

namespace PelvoZa.MapServer.Tests
{
    public class DistrBldrTests
    {
        /// <summary>
        /// xUnit creates a class instance for each test, so each test gets its own channel.
        /// </summary>
        readonly IDistrBldr service = new ChannelFactory<IDistrBldr>(new BasicHttpBinding(), "http://127.0.0.1:8080/DistrBldr.svc").CreateChannel();

        static byte[] Zip(string text)
        {
            var stream = new MemoryStream();
            // Disposing the writer also closes the GZipStream, which writes the gzip trailer
            // before ToArray reads the buffer; ToArray still works on the closed MemoryStream.
            using (var writer = new StreamWriter(new GZipStream(stream, CompressionMode.Compress)))
                writer.Write(text);
            return stream.ToArray();
        }

        [Fact]
        public void DefaultPage() => Assert.Contains("District", new WebClient().DownloadString("http://127.0.0.1:8080/Default.aspx"));

        [Fact]
        public void DataStructures() => Assert.NotNull(service.GetDataStructures());

        [Fact]
        public void CensusGeometryOnlyWhenOlder()
        {
            var sto = service.StartupGetCensusGeometry(DateTime.MinValue);
            Assert.Equal("geo", Encoding.UTF8.GetString(sto.Geometry));
            // Sending back the returned timestamp must yield no geometry, since the rule needs a
            // strictly older client timestamp.
            Assert.Null(service.StartupGetCensusGeometry(sto.Timestamp).Geometry);
        }

        [Fact]
        public void PlanTypesOnlyWhenOlder()
        {
            var sto = service.StartupGetDistrictPlanTypes(DateTime.MinValue);
            Assert.Equal(3, sto.PlanTypes["House"]);
            // The same strict comparison applies to plan types.
            Assert.Null(service.StartupGetDistrictPlanTypes(sto.Timestamp).PlanTypes);
        }

        [Fact]
        public void Layers() => Assert.Equal("Blocks", service.StartupGetLayers().Layers[902]);

        [Fact]
        public void CloudFiles()
        {
            Assert.Equal("hi", Encoding.UTF8.GetString(service.GetCloudFile(service.GetCloudFileInfo("test").Files[0]).Content));
            // An unknown directory gives an empty list, not null.
            Assert.Empty(service.GetCloudFileInfo("none").Files);
        }

        [Fact]
        public void DistrictShapeUnion() => Assert.StartsWith("POLYGON((", service.GetDistrictShape(Zip("POLYGON((0 0,1 0,1 1,0 1,0 0));POLYGON((1 0,2 0,2 1,1 1,1 0))"), 7).Wkt);

        [Fact]
        public void DistrictShapeClipped() => Assert.Equal("POLYGON((0 0,0 1,0.5 1,0.5 0,0 0))",
            service.GetDistrictShapeClipped(new DistrictShapeClippedSTO { Wkt = "POLYGON((0 0,2 0,2 2,0 2,0 0))", North = 1, East = 0.5 }).Wkt);

        [Fact]
        public void ShapeUogIDs() => Assert.Equal(new[] { 2 }, service.GetShapeUogIDs("POLYGON((0 0,0.4 0,0.4 1,0 1,0 0));POLYGON((1.2 0,3 0,3 3,1.2 3,1.2 0))", 902, 7).RegionIDs);

        [Fact]
        public void RegionsInView()
        {
            // Arguments are north, east, south, west, so the box spans 0 to 1.5 across and 0 to
            // 0.5 up.
            Assert.Equal(new[] { 1, 2 }, service.GetRegionIDsInView(902, 0.5, 1.5, 0, 0).RegionIDs);
            Assert.Equal(new[] { 1, 2 }, service.GetRegionShapesInView(new RegionShapesInViewSTO { LayerID = 902, North = 0.5, East = 1.5 }).Shapes.Keys);
        }

        [Fact]
        public void RegionListShapesSimplified()
        {
            // Zoom 10 gives a simplify tolerance near 0.00137.
            var shapes = service.GetRegionListShapes(10, 902, new List<int> { 1, 2 }).Shapes;
            Assert.StartsWith("POLYGON((", shapes[1]);
            // Asserts that no "1.5" coordinate text remains in region 2's simplified outline.
            Assert.DoesNotContain("1.5", shapes[2]);
        }

        [Fact]
        public void RegionDataList() => Assert.Equal(3, service.GetRegionDataList(902, 1).Values.Count);

        [Fact]
        public void RegionListData() => Assert.Equal(30, service.GetRegionListData(901, new List<int> { 1 }, "902", "9011").Values[1][9011]);

        /// <summary>
        /// Shared by both summary tests, so selecting entries by ID and by table name must give the
        /// same sums.
        /// </summary>
        static readonly Dictionary<int, double> Sums = new Dictionary<int, double> { { 9011, 10 }, { 9012, 4 } };

        [Fact]
        public void DistrictDataSummary() => Assert.Equal(Sums, service.GetDistrictDataSummary(7, Zip("1"), "902", "9011,9012").Values);

        [Fact]
        public void ACSReport()
        {
            Assert.Equal(Sums, service.GetACSDistrictDataSummary(7, Zip("1"), "902", "B01001").Values);
            Assert.Equal("B01001", service.GetACSReportDefinition().Tables[9012]);
        }

        [Fact]
        public void DataDictionary()
        {
            Assert.Equal("People", service.GetDataDictionaryParts().Parts[901]);
            // Expects exactly one entry of the part to have a denominator.
            Assert.Equal(new Dictionary<int, int> { { 9012, 9011 } }, service.GetDataDictionaryDenominators("901").Denominators);
            Assert.Equal(901, service.GetLayerDataDictionary(902).Parts[9012]);
        }
    }
}
