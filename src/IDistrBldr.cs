/*
 * Declares the WCF service contract that DistrBldr implements, with each member marked
 * OperationContract so that it is exposed as a service operation. The operations group into
 * startup lookups, cloud file access, district shapes and summaries, region shapes by view or ID
 * list, and data dictionary queries. Two startup calls take a client file timestamp. The others
 * take layer, region or district IDs, bounding-box edges, compressed byte arrays, ID list strings
 * or whole STO request objects.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using PelvoZa.libSvDTO;
using PelvoZa.libSTO;

namespace PelvoZa.MapServer
{
    /// <summary>
    /// A member without OperationContract would not be callable by clients, even though DistrBldr
    /// still implements it.
    /// </summary>
    [ServiceContract]
    public interface IDistrBldr
    {
        [OperationContract]
        StructureSTO GetDataStructures();

        [OperationContract]
        CensusGeometrySTO StartupGetCensusGeometry(DateTime clientFileTimestamp);

        [OperationContract]
        DistrictPlanTypeSTO StartupGetDistrictPlanTypes(DateTime clientFileTimestamp);

        [OperationContract]
        LayerSTO StartupGetLayers();

        //*************************************
        //Cloud
        [OperationContract]
        FileSTO GetCloudFile(FileInfoDTO fileToGet);

        /// <summary>
        /// Takes only a directory name, while GetCloudFile takes a FileInfoDTO describing the file
        /// to fetch.
        /// </summary>
        [OperationContract]
        FileInfoSTO GetCloudFileInfo(string directoryName);


        /// <summary>
        /// Parameter names differ from the server class, which is harmless because the messages
        /// take their names from this interface.
        /// </summary>
        [OperationContract]
        DistrictShapeSTO GetDistrictShape(byte[] iCompressedShapeList, int iDistrictID);

        [OperationContract]
        DistrictShapeClippedSTO GetDistrictShapeClipped(DistrictShapeClippedSTO sto);

        [OperationContract]
        ShapeUogidSTO GetShapeUogIDs(string iWktList, int iLayerID, int iDistrictID);

        //*************************************
        //Districts Data
        [OperationContract]
        DistrictDataSummarySTO GetDistrictDataSummary(int iDistrictID, byte[] compressediRegionIDList, string iSourceLayerIDList, string iDictionaryIDList);

        /// <summary>
        /// The source layer here is a single ID string, unlike the source layer list that
        /// GetDistrictDataSummary accepts.
        /// </summary>
        [OperationContract]
        ACSDistrictSummaryReportSTO GetACSDistrictDataSummary(int iDistrictID, byte[] compressediRegionIDList, string iSourceLayerID, string iTableIDList);

        [OperationContract]
        ACSDistrictSummaryReportDefinitionSTO GetACSReportDefinition();

        [OperationContract]
        RegionDataListSTO GetRegionDataList(int layerID, int regionID);

        //*************************************
        //Regions Shapes
        [OperationContract]
        RegionShapesInViewSTO GetRegionShapesInView(RegionShapesInViewSTO sto);

        /// <summary>
        /// The edges are ordered north, east, south, west, and clients and DistrBldr must keep that
        /// same order.
        /// </summary>
        [OperationContract]
        RegionIDsSTO GetRegionIDsInView(int iLayerID, double iNorth, double iEast, double iSouth, double iWest);

        /// <summary>
        /// List&lt;int&gt; travels as a plain integer array in the message, so clients may see it
        /// as int[].
        /// </summary>
        [OperationContract]
        RegionsShapesSTO GetRegionListShapes(double zoomLevel, int iTargetLayerID, List<int> iRegionIDList);

        //*************************************
        //Regions Data
        [OperationContract]
        LayerRegionsDataSTO GetRegionListData(int iTargetLayerID, List<int> iRegionIDList, string iSourceLayerIDList, string iDictionaryIDList);

        /// <summary>
        /// The part ID list is one string, so its delimiter format is fixed by the business layer,
        /// not by this contract.
        /// </summary>
        [OperationContract]
        DataDictionaryDenominatorSTO GetDataDictionaryDenominators(string iDataPartIDList);

        [OperationContract]
        DataDictionaryPartSTO GetDataDictionaryParts();

        [OperationContract]
        DataDictionarySTO GetLayerDataDictionary(int layerID);
 
    }

}
