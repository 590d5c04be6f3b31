/*
 * Turns a list of sales into a column-wise Json table of sale statistics. The SaleStats
 * constructor hands straight to Create. Create filters the sales, then fills one string column per
 * Field, adding _hasRelease only for global stats. Each column starts with an empty slot, then
 * gets one entry per kept sale. While doing so it records date bounds in the public fields and
 * collects seen values into the Encountered lists. The static Get* helpers map the sale's own
 * enums onto the nested enums, whose integer values are what the columns hold, and MakeStatsJson
 * serializes the result into Json.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public partial class SaleStats
    {
        /// <summary>
        /// Each member's name, underscore included, becomes a Json key through Enum.GetName, so
        /// renaming a member renames that key in the output.
        /// </summary>
        protected enum Field
        {
            _royaltyYear,
            _royaltyMonth,
            _salesYear,
            _salesMonth,
            _salesDay,
            _assetId,
            _transType,
            _region,
            _royalty,
            _rate,
            _collection,
            _country,
            _assetType,
            _site,
            _exclusive,
            _downloads,
            _uploadYear,
            _uploadMonth,
            _uploadDay,
            _hasRelease,
        }

        protected const string GlobalDelimiter = "\n";
        protected const string FakeAssetDACSID = "DACS";

        /// <summary>
        /// Columns store these members as their integer positions, for example Credit_Pack is 1 and
        /// Premium is 3. Inserting or reordering members therefore shifts every later code written
        /// to Json.
        /// </summary>
        protected enum _TransactionType
        {
            Other,
            Credit_Pack,
            iStock_Sub,
            Premium,
            RF_Image,
            Cost_Per_View,
            Price_Per_Image,
            Thinkstock_Sub,
            Thinkstock_Img,
            Thinkstock_Ext,
            RF_Clip,
            X_Culled_RF,
            XAUDIO,
            XClipRF,
            Rev_Share_Ad_Based,
            Fixed_Usage_Fee,
            None,
        }

        /// <summary>
        /// Stored as integer positions in the _collection column, for example iStockphoto is 1 and
        /// Vetta is 5. The order of members fixes those codes.
        /// </summary>
        protected enum _Collection
        {
            Other,
            iStockphoto,
            EPlus,
            Signature,
            SignaturePlus,
            Vetta,
            Essentials,
            DigVision_Vectors,
            Creatas_Video,
            Creatas_VideoPlus,
            iStock_Editorial,
            iStock_Unreleased,
            Moment_Open,
            Moment_RF,
            Sound_FX_Getty,
            Sound_Express,
            Vetta_Video,
            Photodisc,
            TAXI,
            The_ImageBank,
            Photo_library,
            PhotogsChoice_RF,
            Stone,
            Oxford_Scientific,
            DigVision_Footage,
            Photodisc_Footage,
            ImageBank_Film,
            Moment_RM,
            PhotogsChoice,
            Moment_Select,
            None,
        }

        /// <summary>
        /// Only CreativeStill (1), CreativeVideo (2) and CreativeIllustration (3) are ever written
        /// by Create; the positions are the stored codes.
        /// </summary>
        protected enum _AssetType
        {
            Other,
            CreativeStill,
            CreativeVideo,
            CreativeIllustration,
            EditorialStill,
            EditorialVideo,
        }

        /// <summary>
        /// Stored as integer positions in the _site column, from iStock as 1 to Photos as 5, with 0
        /// for anything unmapped.
        /// </summary>
        protected enum _Site
        {
            Other,
            iStock,
            Getty,
            Thinkstock,
            Partner_Portal,
            Photos,
        }

        protected enum _Region
        {
            Other,
            US,
            non_US,
        }

        /// <summary>
        /// Set by Create. MinSalesDate and MaxDate bound the sales' RoyaltyMonth values, not their
        /// SalesDate values.
        /// </summary>
        public DateTime MinSalesDate;
        public DateTime MinUploadDate;
        public DateTime MaxDate;
        public string Json;

        /// <summary>
        /// Reset to empty lists at each Create call and filled during its loop; they are not part
        /// of the Json.
        /// </summary>
        protected List<_TransactionType> EncounteredTransactionTypes;
        protected List<_Collection> EncounteredCollections;
        protected List<_AssetType> EncounteredAssetTypes;
        protected List<_Site> EncounteredSites;
        protected List<_Region> EncounteredRegions;
        protected List<string> EncounteredRates;
        protected List<short> EncounteredCountries;
        protected List<string> EncounteredAssetIDs;
        protected List<string> EncounteredAssetHashes;
        /// <summary>
        /// Maps each distinct asset master id to a 1-based number in order of first appearance,
        /// leaving 0 free.
        /// </summary>
        protected Dictionary<string, int> EncounteredAssetIDMap;

        /// <summary>
        /// All the work happens in Create, so a new instance holds its Json and date bounds as soon
        /// as construction returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SaleStats(ViewSectionID viewSectionID, List<Sale> sales, Dictionary<string, bool> assetMap = null, bool isGlobalStats = false, bool includeRegular = true, bool includeConnect = false)
        {
            Create(viewSectionID, sales, assetMap, isGlobalStats, includeRegular, includeConnect);
        }
        /// <summary>
        /// Create can be called again on an existing instance. It resets the Encountered
        /// collections and overwrites Json and the date fields, so nothing carries over from an
        /// earlier call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Create(ViewSectionID viewSectionID, List<Sale> sales, Dictionary<string, bool> assetMap, bool isGlobalStats, bool includeRegular, bool includeConnect)
        {
            List<Sale> filteredSales = new List<Sale>();

            foreach (var sale in sales)
            {
                // A DACS sale (one without a statement counts as DACS too), or one without an
                // asset master id, is dropped.
                if (sale.IsDACS || string.IsNullOrEmpty(sale.AssetMasterID))
                {
                    continue;
                }

                // A sale is never a release record, so includeRegular admits every sale and
                // includeConnect admits none. With includeRegular false nothing passes and the
                // Json holds only the header slot of each column.
                var isRelease = false;
                if ((isRelease && !includeConnect) || (!isRelease && !includeRegular))
                    continue;

                // A null assetMap lets every remaining sale through; otherwise only sales whose
                // asset hash maps to true pass.
                if (assetMap == null || (assetMap.TryGetValue(sale.AssetMasterID, out bool keepAsset) && keepAsset))
                {
                    filteredSales.Add(sale);
                }
            }

            EncounteredTransactionTypes = new List<_TransactionType>();
            EncounteredCollections = new List<_Collection>();
            EncounteredAssetTypes = new List<_AssetType>();
            EncounteredSites = new List<_Site>();
            EncounteredRegions = new List<_Region>();
            EncounteredRates = new List<string>();
            EncounteredCountries = new List<short>();
            EncounteredAssetIDs = new List<string>();
            EncounteredAssetHashes = new List<string>();
            EncounteredAssetIDMap = new Dictionary<string, int>();

            #region Create SaleStats and descriptor object
            // We set the structure of the fields we want to export to Json
            Dictionary<string, List<string>> _statEntries = new Dictionary<string, List<string>>(filteredSales.Count);
            // The keys are the Field member names, so the Json object has keys such as
            // "_royaltyYear" and "_assetId".
            _statEntries[Enum.GetName(typeof(Field), Field._royaltyYear)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._royaltyMonth)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._salesYear)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._salesMonth)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._salesDay)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._assetId)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._transType)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._region)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._royalty)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._rate)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._collection)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._country)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._assetType)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._site)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._exclusive)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._downloads)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._uploadYear)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._uploadMonth)] = new List<string>(filteredSales.Count);
            _statEntries[Enum.GetName(typeof(Field), Field._uploadDay)] = new List<string>(filteredSales.Count);

            if (isGlobalStats)
            {
                _statEntries[Enum.GetName(typeof(Field), Field._hasRelease)] = new List<string>(filteredSales.Count);
            }

            // After this, the entry at index k+1 in every filled column belongs to the k-th kept
            // sale. For example, the first sale's asset id sits at _assetId[1].
            foreach(var val in _statEntries.Values)
                val.Add("");

            // Both bounds start at the moment Create runs, so MaxDate is never earlier than now
            // and MinSalesDate never later. If every royalty month lies in the past, MaxDate stays
            // at now.
            MinSalesDate = MaxDate = DateTime.Now;
            // MinUploadDate also starts at the current time and only moves back. With no sales,
            // it stays at now.
            MinUploadDate = DateTime.Now;

            #endregion

            // We iterate all the filtered sales to populate the descriptor object
            foreach (Sale sale in filteredSales)
            {
                if (sale.RoyaltyMonth < MinSalesDate)
                {
                    MinSalesDate = sale.RoyaltyMonth;
                }
                if (sale.RoyaltyMonth > MaxDate)
                {
                    MaxDate = sale.RoyaltyMonth;
                }
                // The comparison is lifted over a nullable date and yields false when UploadDate
                // is null. That is why .Value is only read for a sale that has an upload date.
                if (sale.UploadDate < MinUploadDate)
                {
                    MinUploadDate = sale.UploadDate.Value;
                }

                _statEntries[Enum.GetName(typeof(Field), Field._royaltyYear)].Add(sale.RoyaltyMonth.Year.ToString());
                _statEntries[Enum.GetName(typeof(Field), Field._royaltyMonth)].Add(sale.RoyaltyMonth.Month.ToString());
                _statEntries[Enum.GetName(typeof(Field), Field._salesYear)].Add(sale.SalesDate.Year.ToString());
                _statEntries[Enum.GetName(typeof(Field), Field._salesMonth)].Add(sale.SalesDate.Month.ToString());
                _statEntries[Enum.GetName(typeof(Field), Field._salesDay)].Add(sale.SalesDate.Day.ToString());

                var assetId = sale.AssetMasterID;
                _statEntries[Enum.GetName(typeof(Field), Field._assetId)].Add(assetId);

                if (!EncounteredAssetIDs.Contains(assetId))
                {
                    EncounteredAssetIDs.Add(assetId);
                    // Numbers follow first appearance. For example, the ids A, B, A get 1 and 2,
                    // and the second A adds nothing.
                    EncounteredAssetIDMap.Add(assetId, EncounteredAssetIDMap.Count + 1); // 0 = NONE
                }

                // The asset master id stands for the asset hash.
                if (!EncounteredAssetHashes.Contains(sale.AssetMasterID))
                {
                    // Because both this list and EncounteredAssetIDs are keyed by AssetMasterID,
                    // they hold the same ids in the same order. EncounteredTransactionTypes gets
                    // one entry per distinct asset, taken from that asset's first kept sale, so
                    // its index k matches EncounteredAssetHashes[k].
                    EncounteredAssetHashes.Add(sale.AssetMasterID);
                    var tt = GetTransactionType(sale.ProductType);
                    EncounteredTransactionTypes.Add(tt);
                }

                // This stores the sale's own transaction type.
                _statEntries[Enum.GetName(typeof(Field), Field._transType)].Add(((int)GetTransactionType(sale.ProductType)).ToString());

                // Convert.ToInt16 rounds to the nearest value and throws OverflowException outside
                // -32768..32767, so a gross royalty above 32767 stops the build.
                short royalty = Convert.ToInt16(sale.GrossRoyalty);
                // For example, a gross royalty of 12.5 is stored as "12" and 13.5 as "14", because
                // the midpoint goes to the even value.
                _statEntries[Enum.GetName(typeof(Field), Field._royalty)].Add(royalty.ToString());

                // The rate is the sale's royalty rate. It is also narrowed to short, so the same
                // overflow applies.
                short rate = Convert.ToInt16(sale.RoyaltyRate);

                // The distinct rates are kept as strings in order of first appearance.
                if (!EncounteredRates.Contains(rate.ToString()))
                {
                    EncounteredRates.Add(rate.ToString());
                }
                _statEntries[Enum.GetName(typeof(Field), Field._rate)].Add(rate.ToString());

                var collection = GetCollection(sale.Collection);
                _statEntries[Enum.GetName(typeof(Field), Field._collection)].Add(((int)collection).ToString());
                // Each distinct collection is added once, in the order it is first seen.
                if (!EncounteredCollections.Contains(collection)) EncounteredCollections.Add(collection);

                // The country's index in the Countries list; -1 when the sale has no country.
                var collectionCountry = (short)(sale.Country?.Index ?? -1);
                _statEntries[Enum.GetName(typeof(Field), Field._country)].Add(((short)collectionCountry).ToString());
                if (!EncounteredCountries.Contains(collectionCountry)) EncounteredCountries.Add(collectionCountry);
                

                // The resolved type decides the _assetType code written below, such as 2 for
                // CreativeVideo.
                var assetType = sale.ResolvedAssetType;
                // Only CreativeVideo and CreativeIllustration select a type; every other type,
                // editorial ones included, counts as a creative still.
                if (assetType == AssetType.CreativeVideo)
                {
                    _statEntries[Enum.GetName(typeof(Field), Field._assetType)].Add(((int)_AssetType.CreativeVideo).ToString());
                    if (!EncounteredAssetTypes.Contains(_AssetType.CreativeVideo)) EncounteredAssetTypes.Add(_AssetType.CreativeVideo);
                }
                else if (assetType == AssetType.CreativeIllustration)
                {
                    _statEntries[Enum.GetName(typeof(Field), Field._assetType)].Add(((int)_AssetType.CreativeIllustration).ToString());
                    if (!EncounteredAssetTypes.Contains(_AssetType.CreativeIllustration)) EncounteredAssetTypes.Add(_AssetType.CreativeIllustration);
                }
                else
                {
                    _statEntries[Enum.GetName(typeof(Field), Field._assetType)].Add(((int)_AssetType.CreativeStill).ToString());
                    if (!EncounteredAssetTypes.Contains(_AssetType.CreativeStill)) EncounteredAssetTypes.Add(_AssetType.CreativeStill);
                }

                var site = GetSite(sale.Site);
                _statEntries[Enum.GetName(typeof(Field), Field._site)].Add(((int)site).ToString());
                if (!EncounteredSites.Contains(site)) EncounteredSites.Add(site);

                // Every row counts as a single non-exclusive download.
                _statEntries[Enum.GetName(typeof(Field), Field._exclusive)].Add("false");

                var downloads = 1;
                _statEntries[Enum.GetName(typeof(Field), Field._downloads)].Add(downloads.ToString());

                // A sale without a known upload date gets empty upload entries.
                _statEntries[Enum.GetName(typeof(Field), Field._uploadYear)].Add(sale.UploadDate?.Year.ToString() ?? "");
                _statEntries[Enum.GetName(typeof(Field), Field._uploadMonth)].Add(sale.UploadDate?.Month.ToString() ?? "");
                _statEntries[Enum.GetName(typeof(Field), Field._uploadDay)].Add(sale.UploadDate?.Day.ToString() ?? "");

                // iStock related: rows that are release records; a sale is never one, so always 0
                if (isGlobalStats && _statEntries.ContainsKey(Enum.GetName(typeof(Field), Field._hasRelease)))
                    _statEntries[Enum.GetName(typeof(Field), Field._hasRelease)].Add(0.ToString());
            }

            #region Create Json

            // Serialization happens once, after every sale has been appended, so the column lists
            // are complete when they are written.
            Json = MakeStatsJson(_statEntries);

            #endregion
        }

        /// <summary>
        /// The columns as one Json object: each Field name keys an array of its entries.
        /// </summary>
        protected static string MakeStatsJson(Dictionary<string, List<string>> statEntries)
        {
            // Every entry is a string, so numeric codes appear quoted in the Json. For example, a
            // Credit_Pack sale puts "1" into _transType.
            return System.Text.Json.JsonSerializer.Serialize(statEntries);
        }

        /// <summary>
        /// The transaction type a sale's product type belongs to; unlisted product types give Other.
        /// </summary>
        protected static _TransactionType GetTransactionType(SaleProductType productType)
        {
            switch (productType)
            {
                case SaleProductType.CreditPack: return _TransactionType.Credit_Pack;
                case SaleProductType.iStockSubscription: return _TransactionType.iStock_Sub;
                // Both premium product types fall through to the single Premium code.
                case SaleProductType.PremiumAccessTimeLimited:
                case SaleProductType.PremiumPackStills: return _TransactionType.Premium;
                case SaleProductType.RFImage: return _TransactionType.RF_Image;
                case SaleProductType.CostPerView: return _TransactionType.Cost_Per_View;
                case SaleProductType.PricePerImage: return _TransactionType.Price_Per_Image;
                case SaleProductType.RFClip: return _TransactionType.RF_Clip;
                case SaleProductType.XCulledRF: return _TransactionType.X_Culled_RF;
                case SaleProductType.XAUDIO: return _TransactionType.XAUDIO;
                case SaleProductType.XClipRF: return _TransactionType.XClipRF;
                case SaleProductType.RevShareAdBased: return _TransactionType.Rev_Share_Ad_Based;
                case SaleProductType.FixedUsageFee: return _TransactionType.Fixed_Usage_Fee;
                case SaleProductType.None: return _TransactionType.None;
            }
            // Only product types not handled by the switch reach the name test. An undefined
            // numeric value formats as digits, matches none of the prefixes and gives Other.
            var name = productType.ToString();
            // The test matches by prefix, so every product type whose name begins with one of
            // these three stems is grouped under that Thinkstock code.
            if (name.StartsWith("ThinkstockSubscription")) return _TransactionType.Thinkstock_Sub;
            if (name.StartsWith("ThinkstockExtendedLicense")) return _TransactionType.Thinkstock_Ext;
            if (name.StartsWith("ThinkstockImagePack")) return _TransactionType.Thinkstock_Img;
            return _TransactionType.Other;
        }

        /// <summary>
        /// The stats collection for a sale's collection; unlisted collections give Other.
        /// </summary>
        protected static _Collection GetCollection(SaleCollection collection)
        {
            switch (collection)
            {
                case SaleCollection.iStockphoto: return _Collection.iStockphoto;
                case SaleCollection.EPlus: return _Collection.EPlus;
                case SaleCollection.iStockSignature: return _Collection.Signature;
                case SaleCollection.iStockSignaturePlus: return _Collection.SignaturePlus;
                case SaleCollection.Vetta: return _Collection.Vetta;
                case SaleCollection.iStockEssentials: return _Collection.Essentials;
                case SaleCollection.DigitalVisionVectors: return _Collection.DigVision_Vectors;
                case SaleCollection.CreatasVideo: return _Collection.Creatas_Video;
                case SaleCollection.CreatasVideoPlus: return _Collection.Creatas_VideoPlus;
                case SaleCollection.iStockEditorial: return _Collection.iStock_Editorial;
                case SaleCollection.iStockUnreleased: return _Collection.iStock_Unreleased;
                case SaleCollection.MomentOpen: return _Collection.Moment_Open;
                case SaleCollection.MomentRF: return _Collection.Moment_RF;
                case SaleCollection.SoundEffectsByGettyImages: return _Collection.Sound_FX_Getty;
                case SaleCollection.SoundExpress: return _Collection.Sound_Express;
                case SaleCollection.VettaVideo: return _Collection.Vetta_Video;
                case SaleCollection.Photodisc: return _Collection.Photodisc;
                case SaleCollection.TAXI: return _Collection.TAXI;
                case SaleCollection.TheImageBank: return _Collection.The_ImageBank;
                case SaleCollection.Photolibrary: return _Collection.Photo_library;
                case SaleCollection.PhotogsChoiceRF: return _Collection.PhotogsChoice_RF;
                case SaleCollection.Stone: return _Collection.Stone;
                case SaleCollection.OxfordScientific: return _Collection.Oxford_Scientific;
                case SaleCollection.DigitalVisionFootage: return _Collection.DigVision_Footage;
                case SaleCollection.PhotodiscFootage: return _Collection.Photodisc_Footage;
                case SaleCollection.ImageBankFilm: return _Collection.ImageBank_Film;
                case SaleCollection.MomentRM: return _Collection.Moment_RM;
                case SaleCollection.PhotographersChoice: return _Collection.PhotogsChoice;
                case SaleCollection.MomentSelect: return _Collection.Moment_Select;
                // SaleCollection.None keeps its own None code (30), which is separate from Other
                // (0) used for unlisted collections.
                case SaleCollection.None: return _Collection.None;
                default: return _Collection.Other;
            }
        }

        /// <summary>
        /// The stats site for a sale's site; MMS and Other give Other.
        /// </summary>
        protected static _Site GetSite(SaleSite site)
        {
            switch (site)
            {
                case SaleSite.iStock: return _Site.iStock;
                case SaleSite.Getty: return _Site.Getty;
                case SaleSite.Thinkstock: return _Site.Thinkstock;
                case SaleSite.PartnerPortal: return _Site.Partner_Portal;
                case SaleSite.PhotosCom: return _Site.Photos;
                default: return _Site.Other;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetEncounteredItems<T>(List<T> input, Dictionary<string, List<string>> output, Field field, string suffix = "")
        {
        }
    }
}
