using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public partial class SaleStats
    {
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

        protected enum _AssetType
        {
            Other,
            CreativeStill,
            CreativeVideo,
            CreativeIllustration,
            EditorialStill,
            EditorialVideo,
        }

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

        public DateTime MinSalesDate;
        public DateTime MinUploadDate;
        public DateTime MaxDate;
        public string Json;

        protected List<_TransactionType> EncounteredTransactionTypes;
        protected List<_Collection> EncounteredCollections;
        protected List<_AssetType> EncounteredAssetTypes;
        protected List<_Site> EncounteredSites;
        protected List<_Region> EncounteredRegions;
        protected List<string> EncounteredRates;
        protected List<short> EncounteredCountries;
        protected List<string> EncounteredAssetIDs;
        protected List<string> EncounteredAssetHashes;
        protected Dictionary<string, int> EncounteredAssetIDMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SaleStats(ViewSectionID viewSectionID, List<Sale> sales, Dictionary<string, bool> assetMap = null, bool isGlobalStats = false, bool includeRegular = true, bool includeConnect = false)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Create(ViewSectionID viewSectionID, List<Sale> sales, Dictionary<string, bool> assetMap, bool isGlobalStats, bool includeRegular, bool includeConnect)
        {
            List<Sale> filteredSales = new List<Sale>();

            foreach (var sale in sales)
            {
                // A sale whose asset hash is the DACS marker, or whose AssetID parses to zero or
                // below, is logged and dropped. int.Parse throws on a non-numeric or empty
                // AssetID, which aborts the whole build.
                if (sale.AssetHash == FakeAssetDACSID || int.Parse(sale.AssetID) <= 0)
                {
                    Logger.Log(LogPriority.Warning, "Skipping " + sale.AssetHash + "-" + sale.AssetID);
                    continue;
                }

                // Edit records never count toward statistics, whatever the include flags are.
                if (sale.AssetUIState.IsEditRecord)
                    continue;

                var isRelease = sale.AssetUIState.IsReleaseRecord;
                // includeConnect admits release records and includeRegular admits the rest. With
                // both false nothing passes and the Json holds only the header slot of each
                // column.
                if ((isRelease && !includeConnect) || (!isRelease && !includeRegular))
                    continue;

                // Any non-null assetMap drops every remaining sale. Only a null map lets sales
                // through.
                if (assetMap == null)
                {
                    filteredSales.Add(sale);
                }
                else
                    Logger.Log(LogPriority.Warning, "Skipping " + sale.AssetHash + " because of filter");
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
            // Each Field name keys one column list. Index i of every list describes the same sale,
            // so every column must get exactly one entry per sale, in the same order.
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
                // The _hasRelease column exists only for global stats, so consumers must not
                // expect it otherwise.
                _statEntries[Enum.GetName(typeof(Field), Field._hasRelease)] = new List<string>(filteredSales.Count);
            }

            // Each column starts with one empty entry, so the first sale sits at index 1 and every
            // list ends up filteredSales.Count + 1 long.
            foreach(var val in _statEntries.Values)
                val.Add("");

            // The range starts at the current time, so MinSalesDate only moves back and MaxDate
            // only moves forward. With no sales, both stay at now.
            MinSalesDate = MaxDate = DateTime.Now;
            // MinUploadDate starts 36525 days (about 100 years) back, so an upload date only
            // replaces it when it is earlier still. With no sales, it stays at that floor.
            MinUploadDate = DateTime.Now - TimeSpan.FromDays(36525);

            #endregion

            // We iterate all the filtered sales to populate the descriptor object
            foreach (Sale sale in filteredSales)
            {
                if (sale.RoyaltyDate < MinSalesDate)
                {
                    MinSalesDate = sale.RoyaltyDate;
                }
                if (sale.RoyaltyDate > MaxDate)
                {
                    MaxDate = sale.RoyaltyDate;
                }
                if (sale.AssetUploadDate < MinUploadDate)
                {
                    MinUploadDate = sale.AssetUploadDate;
                }

                _statEntries[Enum.GetName(typeof(Field), Field._royaltyYear)].Add(sale.RoyaltyDate.Year.ToString());
                _statEntries[Enum.GetName(typeof(Field), Field._royaltyMonth)].Add(sale.RoyaltyDate.Month.ToString());
                _statEntries[Enum.GetName(typeof(Field), Field._salesYear)].Add(sale.SalesDate.Year.ToString());
                _statEntries[Enum.GetName(typeof(Field), Field._salesMonth)].Add(sale.SalesDate.Month.ToString());
                _statEntries[Enum.GetName(typeof(Field), Field._salesDay)].Add(sale.SalesDate.Day.ToString());

                var assetId = sale.AssetID;
                _statEntries[Enum.GetName(typeof(Field), Field._assetId)].Add(assetId);

                if (!EncounteredAssetIDs.Contains(assetId))
                {
                    EncounteredAssetIDs.Add(assetId);
                    // Asset ids are numbered from 1 in the order they are first seen; 0 is kept to
                    // mean none. For example, ids "55", "12", "55" map to 1, 2, 1.
                    EncounteredAssetIDMap.Add(assetId, EncounteredAssetIDMap.Count + 1); // 0 = NONE
                }

                if (!EncounteredAssetHashes.Contains(sale.AssetHash))
                {
                    EncounteredAssetHashes.Add(sale.AssetHash);
                    // A transaction type is recorded only for the first sale of each asset hash,
                    // so EncounteredTransactionTypes runs parallel to EncounteredAssetHashes.
                    var tt = _TermTransTypeTextMap.GetTransType(sale.TransType);
                    EncounteredTransactionTypes.Add((_TransactionType)tt);
                }

                // This stores the count of distinct hashes seen so far, not the sale's own type.
                // Sales sharing a hash that first appeared earlier get the later running count.
                _statEntries[Enum.GetName(typeof(Field), Field._transType)].Add(((int)EncounteredAssetHashes.Count).ToString());

                // Convert.ToInt16 rounds to the nearest value and throws OverflowException outside
                // -32768..32767, so a converted royalty above 32767 stops the build.
                short royalty = Convert.ToInt16(sale.Royalty * _InoutRoyaltyMap.GetCurrencyConvRate(sale.OurCurrency, "USD"));
                _statEntries[Enum.GetName(typeof(Field), Field._royalty)].Add(royalty.ToString());

                // The rate uses the date-dependent conversion at the sales date, unlike the
                // royalty above. It is also narrowed to short, so the same overflow applies.
                short rate = Convert.ToInt16(_InoutRoyaltyMap.Get(sale.OurCurrency, "USD", sale.SalesDate) * sale.Royalty);

                if (!EncounteredRates.Contains(rate.ToString()))
                {
                    EncounteredRates.Add(rate.ToString());
                }
                _statEntries[Enum.GetName(typeof(Field), Field._rate)].Add(rate.ToString());

                var collection = _TermTransTypeTextMap.GetCollection(sale.Collection, sale.Rate);
                _statEntries[Enum.GetName(typeof(Field), Field._collection)].Add(((int)collection).ToString());
                if (!EncounteredCollections.Contains(collection)) EncounteredCollections.Add(collection);

                var collectionCountry = _CollectionCountryMap.GetCollectionCountryCode(sale.Country);
                _statEntries[Enum.GetName(typeof(Field), Field._country)].Add(((short)collectionCountry).ToString());
                if (!EncounteredCountries.Contains(collectionCountry)) EncounteredCountries.Add(collectionCountry);
                

                var assetHash = sale.AssetHash;
                // Only the hashes "VID" and "ILL" select a type; every other hash, editorial ones
                // included, counts as a creative still.
                if (assetHash == "VID")
                {
                    _statEntries[Enum.GetName(typeof(Field), Field._assetType)].Add(((int)_AssetType.CreativeVideo).ToString());
                    if (!EncounteredAssetTypes.Contains(_AssetType.CreativeVideo)) EncounteredAssetTypes.Add(_AssetType.CreativeVideo);
                }
                else if (assetHash == "ILL")
                {
                    _statEntries[Enum.GetName(typeof(Field), Field._assetType)].Add(((int)_AssetType.CreativeIllustration).ToString());
                    if (!EncounteredAssetTypes.Contains(_AssetType.CreativeIllustration)) EncounteredAssetTypes.Add(_AssetType.CreativeIllustration);
                }
                else
                {
                    _statEntries[Enum.GetName(typeof(Field), Field._assetType)].Add(((int)_AssetType.CreativeStill).ToString());
                    if (!EncounteredAssetTypes.Contains(_AssetType.CreativeStill)) EncounteredAssetTypes.Add(_AssetType.CreativeStill);
                }

                var site = SiteMap.GetSite(sale.SiteTypeCode);
                _statEntries[Enum.GetName(typeof(Field), Field._site)].Add(((int)site).ToString());
                if (!EncounteredSites.Contains(site)) EncounteredSites.Add(site);

                // Every row gets exclusive "false" and one download, so downloads summed over rows
                // equal the sale count.
                _statEntries[Enum.GetName(typeof(Field), Field._exclusive)].Add("false");

                var downloads = 1;
                _statEntries[Enum.GetName(typeof(Field), Field._downloads)].Add(downloads.ToString());

                _statEntries[Enum.GetName(typeof(Field), Field._uploadYear)].Add(sale.AssetUploadDate.Year.ToString());
                _statEntries[Enum.GetName(typeof(Field), Field._uploadMonth)].Add(sale.AssetUploadDate.Month.ToString());
                _statEntries[Enum.GetName(typeof(Field), Field._uploadDay)].Add(sale.AssetUploadDate.Day.ToString());

                // iStock related: detect rows that are release records
                if (isGlobalStats && _statEntries.ContainsKey(Enum.GetName(typeof(Field), Field._hasRelease)))
                    _statEntries[Enum.GetName(typeof(Field), Field._hasRelease)].Add((sale.AssetUIState.HasReleaseRecord ? 1 : 0).ToString());
            }

            #region Create Json

            // MakeStatsJson receives the columns with their leading empty entry still in place.
            Json = MakeStatsJson(_statEntries);

            #endregion
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetEncounteredItems<T>(List<T> input, Dictionary<string, List<string>> output, Field field, string suffix = "")
        {
        }
    }
}
