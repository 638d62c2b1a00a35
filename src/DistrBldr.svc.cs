/*
 * Implements the IDistrBldr WCF contract as a thin pass-through layer. Every operation except
 * GetDataStructures forwards its arguments unchanged to a method on a business-rules class such as
 * CensusGeometry, DistrictShape, Report, BoundingBoxRegions or DataDictionary, and returns that
 * result as is. The class has no fields, so calls share no state here and need no particular
 * order. The AspNetCompatibilityRequirements attribute allows the host to run the service with
 * ASP.NET compatibility enabled, but does not require it.
 */
#region Using Directives

using System.ServiceModel;
using System.ServiceModel.Activation;
using System;
using PelvoZa.libSTO;
using PelvoZa.libServiceBusinessRules;
using PelvoZa.libSvDTO;


#endregion

namespace PelvoZa.MapServer
{

    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class DistrBldr : IDistrBldr
    {
        /// <summary>
        /// Builds a new StructureSTO itself instead of delegating, so its contents come only from
        /// that type's constructor.
        /// </summary>
        public StructureSTO GetDataStructures()
        {
            return new StructureSTO();
        }
        /// <summary>
        /// The client's file timestamp is passed through untouched, and
        /// CensusGeometry.GetCensusGeometry alone decides how it shapes the reply.
        /// </summary>
        public CensusGeometrySTO StartupGetCensusGeometry(DateTime clientFileTimestamp)
        {

            return CensusGeometry.GetCensusGeometry(clientFileTimestamp);
        }
        public DistrictPlanTypeSTO StartupGetDistrictPlanTypes(DateTime clientFileTimestamp)
        {

            return DistrictPlanTypes.GetDistrictPlanTypes(clientFileTimestamp);
        }
        /// <summary>
        /// Unlike the other startup calls, this one takes no timestamp, so the layer list does not
        /// depend on what the client already holds.
        /// </summary>
        public LayerSTO StartupGetLayers()
        {

            return AppLayers.GetLayers();
        }
        //*************************************
        //Cloud

        public FileSTO GetCloudFile(FileInfoDTO fileToGet)
        {
            return File.GetCloudFile(fileToGet);
        }
        /// <summary>
        /// Delegates to GetBlobFileInfo rather than to a method with the same name, so look there
        /// for how the directory name is resolved.
        /// </summary>
        public FileInfoSTO GetCloudFileInfo(string directoryName)
        {
            return File.GetBlobFileInfo(directoryName);
        }




	    /// <summary>
	    /// The WKT list, layer ID and district ID go to ShapeUogIDs exactly as received, and no
	    /// validation happens here.
	    /// </summary>
	    public ShapeUogidSTO GetShapeUogIDs(string iWktList, int iLayerID, int iDistrictID)
        {
            return ShapeUogIDs.GetShapeUogIDs(iWktList, iLayerID, iDistrictID);
        }
	
        //*************************************
        //District Shape
        public DistrictShapeSTO GetDistrictShape(byte[] compressedShapeList, int districtID)
        {
            // The shape list stays as compressed bytes at this layer, and any decompression is
            // left to DistrictShape.
            return DistrictShape.GetDistrictShape(compressedShapeList, districtID);
        }
        /// <summary>
        /// The same STO type serves as both request and response, so the client sends a filled-in
        /// object and receives the one DistrictShape returns.
        /// </summary>
        public DistrictShapeClippedSTO GetDistrictShapeClipped(DistrictShapeClippedSTO sto)
        {
            return DistrictShape.GetDistrictShapeClipped(sto);
        }
        //*************************************
        //Districts Data
        public DistrictDataSummarySTO GetDistrictDataSummary(int iDistrictID, byte[] compressediRegionIDList, string iSourceLayerIDList, string iDictionaryIDList)
        {
            // The region IDs arrive compressed as bytes, while the source layers and dictionary
            // IDs are strings in whatever list format DistrictDataSummary parses.
            return DistrictDataSummary.GetDistrictDataSummary(iDistrictID, compressediRegionIDList, iSourceLayerIDList, iDictionaryIDList);
        }
        /// <summary>
        /// ACS summaries go to Report rather than DistrictDataSummary, and take a single source
        /// layer ID string plus a table ID list.
        /// </summary>
        public ACSDistrictSummaryReportSTO GetACSDistrictDataSummary(int iDistrictID, byte[] compressediRegionIDList, string iSourceLayerID, string iTableIDList)
        {
            return Report.GetACSDistrictDataSummary(iDistrictID, compressediRegionIDList, iSourceLayerID, iTableIDList);
        }
        public ACSDistrictSummaryReportDefinitionSTO GetACSReportDefinition()
        {
            return Report.GetACSReportDefinition();
        }
        /// <summary>
        /// These parameter names differ from the contract's layerID and regionID, and values are
        /// matched by position.
        /// </summary>
        public RegionDataListSTO GetRegionDataList(int iLayerID, int iRegionID)
        {
            return RegionData.GetRegionDataList(iLayerID, iRegionID);
        }

        //*************************************
        //Regions Shapes
        public RegionShapesInViewSTO GetRegionShapesInView(RegionShapesInViewSTO sto)
        {

            // The request STO is passed whole, so any view fields the client sets reach
            // BoundingBoxRegions without being unpacked here.
            return BoundingBoxRegions.GetRegionShapesInView(sto);
        }
        public RegionIDsSTO GetRegionIDsInView(int layerID, double iNorth, double iEast, double iSouth, double iWest)
        {
            // The four bounding-box edges are all doubles in north, east, south, west order, so
            // swapping two would still compile but query the wrong box.
            return BoundingBoxRegions.GetRegionIDsInView(layerID, iNorth, iEast, iSouth, iWest);
        }
        /// <summary>
        /// List&lt;int&gt; is fully qualified because System.Collections.Generic is not imported in
        /// this file.
        /// </summary>
        public RegionsShapesSTO GetRegionListShapes(double zoomLevel, int iTargetLayerID, System.Collections.Generic.List<int> iRegionIDList)
        {
            return BoundingBoxRegions.GetRegionListShapes(zoomLevel, iTargetLayerID, iRegionIDList);
        }

        //*************************************
        //Regions Data
        public LayerRegionsDataSTO GetRegionListData(int iTargetLayerID, System.Collections.Generic.List<int> iRegionIDList, string iSourceLayerIDList, string iDictionaryIDList)
        {
            return BoundingBoxRegions.GetRegionListData(iTargetLayerID, iRegionIDList, iSourceLayerIDList, iDictionaryIDList);
        }
        /// <summary>
        /// The data part IDs come as a single string that DataDictionary must parse.
        /// </summary>
        public DataDictionaryDenominatorSTO GetDataDictionaryDenominators(string iDataPartIDList)
        {
            return DataDictionary.GetDataDictionaryDenominators(iDataPartIDList);
        }
        public DataDictionaryPartSTO GetDataDictionaryParts()
        {
            return DataDictionary.GetDataDictionaryParts();
        }
        public DataDictionarySTO GetLayerDataDictionary(int layerID)
        {
            return DataDictionary.GetLayerDataDictionary(layerID);
        }


    }
}
