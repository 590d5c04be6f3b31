/*
 * Holds one royalty statement's data (identity, status, contract, period, source file and a set of
 * decimal amounts grouped as US, NonUS, Totals and Actual) in a nested StatementFields object that
 * every property reads and writes through _this. Saving and loading go from the PersistableObject
 * overrides straight to StatementFields.PersistData and UnpersistData, which write and read one
 * fixed sequence of values, so the two methods must keep the same order. The Str properties turn
 * amounts into display text with ToStringMonetaryAmount, and some of them add the currency name
 * looked up from Currency. Delete first removes the statement's sales from App.CUR.Sales and then
 * its original file.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Class that holds properties of a single statement.
    /// </summary>
    public class Statement : PersistableObject
    {
        #region Object data structure

        /// <summary>
        /// Set by both constructors and never replaced afterwards, so every accessor can
        /// dereference it without a null check. A copy made with the copy constructor gets its own
        /// StatementFields, so later setter calls on one statement do not show up on the other.
        /// </summary>
        protected StatementFields _this; // Shortcut to structure holding data; is valid after constructor

        /// <summary>
        /// A plain bag of public fields, kept apart from the accessors so one constructor can copy
        /// all of them and one pair of methods can serialize all of them. The serialized record
        /// follows the declaration order below, leaving out ParseVersion. Reordering declarations
        /// does not change the file format, but reordering the writes or reads does.
        /// </summary>
        protected class StatementFields
        {
            /// <summary>
            /// Written as the 16 bytes of ToByteArray and rebuilt from exactly 16 bytes on read.
            /// The id override returns this same field.
            /// </summary>
            public Guid                          ID;
            /// <summary>
            /// Copied by the copy constructor and set by the parameterless Statement constructor.
            /// It has no place in the persisted record.
            /// </summary>
            public byte                          ParseVersion;
            /// <summary>
            /// Type and Status are each cast to a single byte when written, so only enum values
            /// from 0 to 255 come back unchanged after a save and load.
            /// </summary>
            public StatementType                 Type;
            public StatementStatus               Status;
            /// <summary>
            /// The setters accept null. BinaryWriter.Write(string) throws on null, so each of these
            /// four strings must be non-null whenever the statement is persisted.
            /// </summary>
            public String                        ContactID;
            public String                        ContractID;
            public String                        ContractName;
            /// <summary>
            /// Stored as Ticks only. A Period read back is rebuilt with new DateTime(ticks), so its
            /// Kind is Unspecified whatever Kind it had before the save. AddedAt and RoyaltyPayDate
            /// behave the same way.
            /// </summary>
            public DateTime                      Period;
            public int                           ItemCount;
            public String                        FileOrigPath;
            public DateTime                      AddedAt;
            /// <summary>
            /// Null means no update time. In the record it is the tick value -1, which no valid
            /// DateTime can have.
            /// </summary>
            public DateTime?                     UpdatedAt;
            /// <summary>
            /// Written and read through DeepBinaryReaderWriter rather than BinaryWriter directly.
            /// The copy constructor assigns the array reference, so a copied statement shares the
            /// same byte array.
            /// </summary>
            public byte[]                        FileHash;
            public DateTime                      RoyaltyPayDate;
            public decimal                       ContributorsNetPayment;
            /// <summary>
            /// An int key for Strings.Currencies.StringOf. It decides the currency suffix on the
            /// Str properties that show one, and it is not applied to any amount as a conversion.
            /// </summary>
            public int                           Currency;
            public decimal                       CarryForwardNegativeEarnings;
            public decimal                       CarryForwardNegativePrevious;
            /// <summary>
            /// Shown through ToStringPercentageValue rather than as a monetary amount.
            /// </summary>
            public decimal                       ContributorsPercentage;
            /// <summary>
            /// Shown with plain decimal ToString and not with the monetary formatting used for the
            /// other amounts.
            /// </summary>
            public decimal                       ExchangeRate;
            public decimal                       NewAdvance;
            public decimal                       OpeningBalance;
            /// <summary>
            /// The US and NonUS groups do not mirror each other. US has NetPayment but no
            /// NetEarnings, and NonUS has NetEarnings but no NetPayment.
            /// </summary>
            public decimal                       US_ContributorsShare;
            public decimal                       US_Deductions;
            public decimal                       US_Gross;
            public decimal                       US_MinimumNotMetCarriedForward;
            public decimal                       US_Net;
            public decimal                       US_NetPayment;
            public decimal                       US_NetPaymentInCurrency;
            public decimal                       US_PaymentCarriedForward;
            public decimal                       US_EstimatedTaxOnAmount;
            public decimal                       US_EstimatedTaxOnAmountInCurrency;
            public decimal                       NonUS_ContributorsShare;
            public decimal                       NonUS_Deductions;
            public decimal                       NonUS_Gross;
            public decimal                       NonUS_MinimumNotMetCarriedForward;
            public decimal                       NonUS_NetEarnings;
            public decimal                       NonUS_Net;
            public decimal                       NonUS_NetPaymentInCurrency;
            public decimal                       NonUS_PaymentCarriedForward;
            public decimal                       NonUS_EstimatedTaxOnAmount;
            public decimal                       NonUS_EstimatedTaxOnAmountInCurrency;
            /// <summary>
            /// The Totals group has ClosingBalance, NetEarnings and NetPayment but no
            /// ContributorsShare or Net field.
            /// </summary>
            public decimal                       Totals_ClosingBalance;
            public decimal                       Totals_Deductions;
            public decimal                       Totals_Gross;
            public decimal                       Totals_MinimumNotMetCarriedForward;
            public decimal                       Totals_NetEarnings;
            public decimal                       Totals_NetPayment;
            public decimal                       Totals_PaymentCarriedForward;
            public decimal                       Totals_EstimatedTaxOnAmount;
            public decimal                       Totals_EstimatedTaxOnAmountInCurrency;
            /// <summary>
            /// Actual_GrossRoyalty is written and read before Actual_LicenseFee. Keep that order
            /// even though the public properties further down declare them the other way round.
            /// </summary>
            public decimal                       Actual_GrossRoyalty;
            public decimal                       Actual_LicenseFee;

            // Constructors

            [MethodImpl(MethodImplOptions.NoInlining)]
            public StatementFields()
            {
                // Strings start empty, since PersistData writes them as they are.
                ContactID = string.Empty;
                ContractID = string.Empty;
                ContractName = string.Empty;
                FileOrigPath = string.Empty;
            }

            /// <summary>
            /// Copies every field by plain assignment. Value types and strings end up independent
            /// of the source, while FileHash is the same array. A new field added to
            /// StatementFields needs a line here as well as in PersistData and UnpersistData, or
            /// copies and saved records will lose it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public StatementFields(StatementFields fields)
            {
                #region Copy data

                ID                                   = fields.ID;
                ParseVersion                         = fields.ParseVersion;
                Type                                 = fields.Type;
                Status                               = fields.Status;
                Period                               = fields.Period;
                ContactID                            = fields.ContactID;
                ContractID                           = fields.ContractID;
                ContractName                         = fields.ContractName;
                ItemCount                            = fields.ItemCount;
                FileOrigPath                         = fields.FileOrigPath;
                AddedAt                              = fields.AddedAt;
                UpdatedAt                            = fields.UpdatedAt;
                FileHash                             = fields.FileHash;
                RoyaltyPayDate                       = fields.RoyaltyPayDate;
                ContributorsNetPayment               = fields.ContributorsNetPayment;
                Currency                             = fields.Currency;
                CarryForwardNegativeEarnings         = fields.CarryForwardNegativeEarnings;
                CarryForwardNegativePrevious         = fields.CarryForwardNegativePrevious;
                ContributorsPercentage               = fields.ContributorsPercentage;
                ExchangeRate                         = fields.ExchangeRate;
                NewAdvance                           = fields.NewAdvance;
                OpeningBalance                       = fields.OpeningBalance;
                US_ContributorsShare                 = fields.US_ContributorsShare;
                US_Deductions                        = fields.US_Deductions;
                US_Gross                             = fields.US_Gross;
                US_MinimumNotMetCarriedForward       = fields.US_MinimumNotMetCarriedForward;
                US_Net                               = fields.US_Net;
                US_NetPayment                        = fields.US_NetPayment;
                US_NetPaymentInCurrency              = fields.US_NetPaymentInCurrency;
                US_PaymentCarriedForward             = fields.US_PaymentCarriedForward;
                US_EstimatedTaxOnAmount              = fields.US_EstimatedTaxOnAmount;
                US_EstimatedTaxOnAmountInCurrency    = fields.US_EstimatedTaxOnAmountInCurrency;
                NonUS_ContributorsShare              = fields.NonUS_ContributorsShare;
                NonUS_Deductions                     = fields.NonUS_Deductions;
                NonUS_Gross                          = fields.NonUS_Gross;
                NonUS_MinimumNotMetCarriedForward    = fields.NonUS_MinimumNotMetCarriedForward;
                NonUS_NetEarnings                    = fields.NonUS_NetEarnings;
                NonUS_Net                            = fields.NonUS_Net;
                NonUS_NetPaymentInCurrency           = fields.NonUS_NetPaymentInCurrency;
                NonUS_PaymentCarriedForward          = fields.NonUS_PaymentCarriedForward;
                NonUS_EstimatedTaxOnAmount           = fields.NonUS_EstimatedTaxOnAmount;
                NonUS_EstimatedTaxOnAmountInCurrency = fields.NonUS_EstimatedTaxOnAmountInCurrency;
                Totals_ClosingBalance                = fields.Totals_ClosingBalance;
                Totals_Deductions                    = fields.Totals_Deductions;
                Totals_Gross                         = fields.Totals_Gross;
                Totals_MinimumNotMetCarriedForward   = fields.Totals_MinimumNotMetCarriedForward;
                Totals_NetEarnings                   = fields.Totals_NetEarnings;
                Totals_NetPayment                    = fields.Totals_NetPayment;
                Totals_PaymentCarriedForward         = fields.Totals_PaymentCarriedForward;
                Totals_EstimatedTaxOnAmount          = fields.Totals_EstimatedTaxOnAmount;
                Totals_EstimatedTaxOnAmountInCurrency= fields.Totals_EstimatedTaxOnAmountInCurrency;
                Actual_GrossRoyalty                  = fields.Actual_GrossRoyalty;
                Actual_LicenseFee                    = fields.Actual_LicenseFee;

                #endregion // Copy data
            }

            /// <summary>
            /// Writes a fixed layout with no field count or version tag, so a reader has nothing to
            /// go on but the order. Each decimal takes 16 bytes, each DateTime takes 8 bytes as
            /// ticks, Currency and ItemCount take 4 bytes each, and strings are length-prefixed by
            /// BinaryWriter.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void PersistData(BinaryWriter writer)
            {
                // ToByteArray always yields 16 bytes, which matches the ReadBytes(16) in
                // UnpersistData.
                writer.Write(ID.ToByteArray());
                writer.Write((byte)Type);
                writer.Write((byte)Status);
                writer.Write(ContactID);
                writer.Write(ContractID);
                writer.Write(ContractName);
                // Only Ticks are written, so the DateTime Kind is dropped here.
                writer.Write(Period.Ticks);
                writer.Write(ItemCount);
                writer.Write(FileOrigPath);
                writer.Write(AddedAt.Ticks);

                // Nullable UpdatedAt gets the sentinel -1 when it has no value. Otherwise its
                // ticks are written, and real ticks are never negative, so the two cases cannot
                // collide.
                if (UpdatedAt == null)
                    writer.Write(-1L);
                else
                    writer.Write(((DateTime)UpdatedAt).Ticks);

                // Pairs with DeepBinaryReaderWriter.ReadByteArray in UnpersistData. Any change to
                // how the hash is stored has to change both.
                DeepBinaryReaderWriter.WriteByteArray(writer, FileHash);

                writer.Write(RoyaltyPayDate.Ticks);
                writer.Write(ContributorsNetPayment);
                // Currency is the one int written between decimals. Reading it as a decimal would
                // shift every value after it.
                writer.Write(Currency);
                writer.Write(CarryForwardNegativeEarnings);
                writer.Write(CarryForwardNegativePrevious);
                writer.Write(ContributorsPercentage);
                writer.Write(ExchangeRate);
                writer.Write(NewAdvance);
                writer.Write(OpeningBalance);
                writer.Write(US_ContributorsShare);
                writer.Write(US_Deductions);
                writer.Write(US_Gross);
                writer.Write(US_MinimumNotMetCarriedForward);
                writer.Write(US_Net);
                writer.Write(US_NetPayment);
                writer.Write(US_NetPaymentInCurrency);
                writer.Write(US_PaymentCarriedForward);
                writer.Write(US_EstimatedTaxOnAmount);
                writer.Write(US_EstimatedTaxOnAmountInCurrency);
                writer.Write(NonUS_ContributorsShare);
                writer.Write(NonUS_Deductions);
                writer.Write(NonUS_Gross);
                writer.Write(NonUS_MinimumNotMetCarriedForward);
                writer.Write(NonUS_NetEarnings);
                writer.Write(NonUS_Net);
                writer.Write(NonUS_NetPaymentInCurrency);
                writer.Write(NonUS_PaymentCarriedForward);
                writer.Write(NonUS_EstimatedTaxOnAmount);
                writer.Write(NonUS_EstimatedTaxOnAmountInCurrency);
                writer.Write(Totals_ClosingBalance);
                writer.Write(Totals_Deductions);
                writer.Write(Totals_Gross);
                writer.Write(Totals_MinimumNotMetCarriedForward);
                writer.Write(Totals_NetEarnings);
                writer.Write(Totals_NetPayment);
                writer.Write(Totals_PaymentCarriedForward);
                writer.Write(Totals_EstimatedTaxOnAmount);
                writer.Write(Totals_EstimatedTaxOnAmountInCurrency);
                writer.Write(Actual_GrossRoyalty);
                writer.Write(Actual_LicenseFee);
            }

            /// <summary>
            /// Reads the fields in the order PersistData wrote them. ParseVersion is not in the
            /// record and keeps its current value.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool UnpersistData(BinaryReader reader, int persistID)
            {
                // If the stream has fewer than 16 bytes left, ReadBytes returns a shorter array
                // and the Guid constructor throws ArgumentException because it needs exactly 16
                // bytes.
                ID = new Guid(reader.ReadBytes(16));
                // The byte is cast straight back to the enum without a range check, so any stored
                // byte value becomes a Type or Status even if no named member has that value.
                Type = (StatementType)reader.ReadByte();
                Status = (StatementStatus)reader.ReadByte();
                ContactID = reader.ReadString();
                ContractID = reader.ReadString();
                ContractName = reader.ReadString();
                // new DateTime(long) throws ArgumentOutOfRangeException for ticks outside the
                // DateTime range, so a damaged record can fail here.
                Period = new DateTime(reader.ReadInt64());
                ItemCount = reader.ReadInt32();
                FileOrigPath = reader.ReadString();
                AddedAt = new DateTime(reader.ReadInt64());

                // -1 stands for no update time.
                long updatedAtTicks = reader.ReadInt64();
                // Traced: -1 gives null, and 0 gives DateTime.MinValue rather than null. Any other
                // non-negative value becomes a DateTime with those ticks.
                UpdatedAt = updatedAtTicks == -1L ? (DateTime?)null : new DateTime(updatedAtTicks);

                // Must stay at this position, after UpdatedAt and before RoyaltyPayDate, to match
                // PersistData.
                FileHash = DeepBinaryReaderWriter.ReadByteArray(reader);

                // The decimal reads below run in the same order as the writes, including the
                // Currency int between ContributorsNetPayment and CarryForwardNegativeEarnings.
                RoyaltyPayDate = new DateTime(reader.ReadInt64());
                ContributorsNetPayment = reader.ReadDecimal();
                Currency = reader.ReadInt32();
                CarryForwardNegativeEarnings = reader.ReadDecimal();
                CarryForwardNegativePrevious = reader.ReadDecimal();
                ContributorsPercentage = reader.ReadDecimal();
                ExchangeRate = reader.ReadDecimal();
                NewAdvance = reader.ReadDecimal();
                OpeningBalance = reader.ReadDecimal();
                US_ContributorsShare = reader.ReadDecimal();
                US_Deductions = reader.ReadDecimal();
                US_Gross = reader.ReadDecimal();
                US_MinimumNotMetCarriedForward = reader.ReadDecimal();
                US_Net = reader.ReadDecimal();
                US_NetPayment = reader.ReadDecimal();
                US_NetPaymentInCurrency = reader.ReadDecimal();
                US_PaymentCarriedForward = reader.ReadDecimal();
                US_EstimatedTaxOnAmount = reader.ReadDecimal();
                US_EstimatedTaxOnAmountInCurrency = reader.ReadDecimal();
                NonUS_ContributorsShare = reader.ReadDecimal();
                NonUS_Deductions = reader.ReadDecimal();
                NonUS_Gross = reader.ReadDecimal();
                NonUS_MinimumNotMetCarriedForward = reader.ReadDecimal();
                NonUS_NetEarnings = reader.ReadDecimal();
                NonUS_Net = reader.ReadDecimal();
                NonUS_NetPaymentInCurrency = reader.ReadDecimal();
                NonUS_PaymentCarriedForward = reader.ReadDecimal();
                NonUS_EstimatedTaxOnAmount = reader.ReadDecimal();
                NonUS_EstimatedTaxOnAmountInCurrency = reader.ReadDecimal();
                Totals_ClosingBalance = reader.ReadDecimal();
                Totals_Deductions = reader.ReadDecimal();
                Totals_Gross = reader.ReadDecimal();
                Totals_MinimumNotMetCarriedForward = reader.ReadDecimal();
                Totals_NetEarnings = reader.ReadDecimal();
                Totals_NetPayment = reader.ReadDecimal();
                Totals_PaymentCarriedForward = reader.ReadDecimal();
                Totals_EstimatedTaxOnAmount = reader.ReadDecimal();
                Totals_EstimatedTaxOnAmountInCurrency = reader.ReadDecimal();
                Actual_GrossRoyalty = reader.ReadDecimal();
                Actual_LicenseFee = reader.ReadDecimal();
                // Once every read has succeeded the method returns true. A truncated stream shows
                // up as an exception from the reader, such as EndOfStreamException, and not as a
                // false result.
                return true;
            }
        }


        // Object data accessors
#region Create/Restore data copies

        public Guid ID
        {
            // ID and the id override read the same field. Setting ID therefore also changes the
            // key that id reports.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.ID;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.ID = value;
        }

        /// <summary>
        /// Key for keyed collections and for the statement reference in a sale record.
        /// </summary>
        public override Guid id { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.ID; }

        /// <summary>
        /// Write-only. It is not persisted and is set to CurrentParseVersion by the parameterless
        /// constructor.
        /// </summary>
        public byte ParseVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.ParseVersion = value;
        }

        /// <summary>
        /// Also read by TypeStr and by AllowShowTypeInList, which compares it with DefaultType.
        /// </summary>
        public StatementType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.Type;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Type = value;
        }

        /// <summary>
        /// Write-only from outside. IsModifiable and StatusStr read the field directly, so setting
        /// Processed makes IsModifiable return false.
        /// </summary>
        public StatementStatus Status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Status = value;
        }

        /// <summary>
        /// Feeds PeriodStr and, through it, ContractAndPeriod.
        /// </summary>
        public DateTime Period
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.Period;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Period = value;
        }

        /// <summary>
        /// Write-only. Assigning null here makes a later PersistData throw when BinaryWriter writes
        /// the string.
        /// </summary>
        public String ContactID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.ContactID = value;
        }

        /// <summary>
        /// ContractAndPeriod adds the contract name whenever this is non-null, and an empty string
        /// counts as non-null.
        /// </summary>
        public string ContractID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.ContractID;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.ContractID = value;
        }

        public string ContractName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.ContractName;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.ContractName = value;
        }

        /// <summary>
        /// Persisted as a 4-byte int. Nothing in this class counts items to keep it in step with
        /// the sales.
        /// </summary>
        public int ItemCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.ItemCount;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.ItemCount = value;
        }

        /// <summary>
        /// Read by FileOrigName for display and by Delete, which removes the file at this path.
        /// </summary>
        public string FileOrigPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.FileOrigPath;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.FileOrigPath = value;
        }

        public DateTime AddedAt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.AddedAt;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.AddedAt = value;
        }

        /// <summary>
        /// Write-only. Setting null is persisted as the -1 sentinel and restored as null.
        /// </summary>
        public DateTime? UpdatedAt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.UpdatedAt = value;
        }

        /// <summary>
        /// Write-only. The array is stored by reference, so later changes to the caller's array
        /// also change the stored hash.
        /// </summary>
        public byte[] FileHash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.FileHash = value;
        }

        public DateTime RoyaltyPayDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.RoyaltyPayDate;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.RoyaltyPayDate = value;
        }

        /// <summary>
        /// Write-only like most amounts here. It is read only through ContributorsNetPaymentStr,
        /// which adds the currency name.
        /// </summary>
        public Decimal ContributorsNetPayment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.ContributorsNetPayment = value;
        }

        /// <summary>
        /// Changing Currency changes the suffix on every Str property that shows one, but it does
        /// not rescale any stored amount.
        /// </summary>
        public int Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Currency = value;
        }

        public Decimal CarryForwardNegativeEarnings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.CarryForwardNegativeEarnings = value;
        }

        public Decimal CarryForwardNegativePrevious
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.CarryForwardNegativePrevious = value;
        }

        public Decimal ContributorsPercentage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.ContributorsPercentage = value;
        }

        /// <summary>
        /// Shown by ExchangeRateStr as a plain decimal.
        /// </summary>
        public Decimal ExchangeRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.ExchangeRate = value;
        }

        public Decimal NewAdvance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.NewAdvance = value;
        }

        public Decimal OpeningBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.OpeningBalance = value;
        }

        public Decimal US_ContributorsShare
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.US_ContributorsShare = value;
        }

        public Decimal US_Deductions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.US_Deductions = value;
        }

        public Decimal US_Gross
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.US_Gross = value;
        }

        public Decimal US_MinimumNotMetCarriedForward
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.US_MinimumNotMetCarriedForward = value;
        }

        public Decimal US_Net
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.US_Net = value;
        }

        public Decimal US_NetPayment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.US_NetPayment = value;
        }

        public Decimal US_NetPaymentInCurrency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.US_NetPaymentInCurrency = value;
        }

        public Decimal US_PaymentCarriedForward
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.US_PaymentCarriedForward = value;
        }

        public Decimal US_EstimatedTaxOnAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.US_EstimatedTaxOnAmount = value;
        }

        public Decimal US_EstimatedTaxOnAmountInCurrency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.US_EstimatedTaxOnAmountInCurrency = value;
        }

        public Decimal NonUS_ContributorsShare
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.NonUS_ContributorsShare = value;
        }

        public Decimal NonUS_Deductions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.NonUS_Deductions = value;
        }

        public Decimal NonUS_Gross
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.NonUS_Gross = value;
        }

        public Decimal NonUS_MinimumNotMetCarriedForward
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.NonUS_MinimumNotMetCarriedForward = value;
        }

        public Decimal NonUS_NetEarnings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.NonUS_NetEarnings = value;
        }

        public Decimal NonUS_Net
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.NonUS_Net = value;
        }

        public Decimal NonUS_NetPaymentInCurrency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.NonUS_NetPaymentInCurrency = value;
        }

        public Decimal NonUS_PaymentCarriedForward
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.NonUS_PaymentCarriedForward = value;
        }

        public Decimal NonUS_EstimatedTaxOnAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.NonUS_EstimatedTaxOnAmount = value;
        }

        public Decimal NonUS_EstimatedTaxOnAmountInCurrency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.NonUS_EstimatedTaxOnAmountInCurrency = value;
        }

        public Decimal Totals_ClosingBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Totals_ClosingBalance = value;
        }

        public Decimal Totals_Deductions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Totals_Deductions = value;
        }

        public Decimal Totals_Gross
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Totals_Gross = value;
        }

        public Decimal Totals_MinimumNotMetCarriedForward
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Totals_MinimumNotMetCarriedForward = value;
        }

        public Decimal Totals_NetEarnings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Totals_NetEarnings = value;
        }

        /// <summary>
        /// Totals_NetPayment and Actual_GrossRoyalty are the only decimal amounts with a public
        /// getter. All the others can be read only as formatted text through their Str properties.
        /// </summary>
        public Decimal Totals_NetPayment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.Totals_NetPayment;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Totals_NetPayment = value;
        }

        public Decimal Totals_PaymentCarriedForward
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Totals_PaymentCarriedForward = value;
        }

        public Decimal Totals_EstimatedTaxOnAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Totals_EstimatedTaxOnAmount = value;
        }

        public Decimal Totals_EstimatedTaxOnAmountInCurrency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Totals_EstimatedTaxOnAmountInCurrency = value;
        }

        /// <summary>
        /// Declared before Actual_GrossRoyalty, but the record stores GrossRoyalty first, and
        /// property order has no effect on the record.
        /// </summary>
        public Decimal Actual_LicenseFee
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Actual_LicenseFee = value;
        }

        public Decimal Actual_GrossRoyalty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.Actual_GrossRoyalty;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Actual_GrossRoyalty = value;
        }

#endregion // Create/Restore data copies
        #endregion // Object data structure

        /// <summary>
        /// A size hint returned to the base class. The fixed-size part of the record is 58 bytes of
        /// ID, enums, ints and ticks plus 38 decimals at 16 bytes each, 666 bytes in all. That
        /// leaves about 358 bytes of the 1024 for the four length-prefixed strings and the file
        /// hash.
        /// </summary>
        protected override int SuggestedRecordBufferSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 1024; }
        }

        /// <summary>
        /// Always false: nothing in this model marks a statement as selected or otherwise
        /// highlighted.
        /// </summary>
        public bool IsHighlighted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }

        /// <summary>
        /// Returns statement type as string for display
        /// </summary>
        public string TypeStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Maps the stored enum to display text through the Strings.StatementTypes table.
                // It is not the enum member name.
                return Strings.StatementTypes.StringOf(_this.Type);
            }
        }

        /// <summary>
        /// Returns statement status as string for display
        /// </summary>
        public string StatusStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Maps the stored status to display text through the Strings.StatementStatuses
                // table.
                return Strings.StatementStatuses.StringOf(_this.Status);
            }
        }

        /// <summary>
        /// Returns statement period as string for display
        /// </summary>
        public string PeriodStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // "Y" is the standard year-month pattern of the current culture. With en-US it
                // gives a month name followed by the four-digit year, and the day and time are not
                // shown.
                return _this.Period.ToString("Y");
            }
        }

        public string FileOrigName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // Returns the part of FileOrigPath after the last directory separator. An
                    // empty path gives an empty string and a null path gives null.
                    return Path.GetFileName(_this.FileOrigPath);
                }
                catch (Exception exception)
                {
                    throw;
                }
            }
        }

        public string ContractAndPeriod
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The check is on ContractID, but the text shown is ContractName. Because the
                // constructor sets ContractID to empty, a new statement still gets a contract
                // part, which is " ()" when the name is empty too.
                var contract = (_this.ContractID != null) ? " (" + _this.ContractName + ")" : "";
                var result = PeriodStr;
                // contract is never empty once ContractID is non-null, so this branch runs exactly
                // when ContractID is not null. Traced with PeriodStr "P" and ContractName "X", the
                // result is "P:  (X)", with two spaces because contract starts with its own space.
                if (! String.IsNullOrEmpty(contract))
                    result += ": " + contract;
                return result;
            }
        }


        #region String accesors from object data

        /// <summary>
        /// Eight Str properties add a currency name: this one, NewAdvanceStr, US_NetPaymentStr,
        /// US_NetPaymentInCurrencyStr, US_EstimatedTaxOnAmountInCurrencyStr,
        /// NonUS_NetPaymentInCurrencyStr, NonUS_EstimatedTaxOnAmountInCurrencyStr and
        /// Totals_EstimatedTaxOnAmountInCurrencyStr. The rest show the bare amount.
        /// </summary>
        public string ContributorsNetPaymentStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var currencyStr  = Strings.Currencies.StringOf(_this.Currency);
                var currencyVal  = _this.ContributorsNetPayment;
                // When the currency lookup returns an empty string the amount is shown alone.
                // Otherwise the amount is followed by one space and the currency name.
                return currencyVal.ToStringMonetaryAmount() + (currencyStr == "" ? "" : " " + currencyStr);
            }
        }

        public string CarryForwardNegativeEarningsStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.CarryForwardNegativeEarnings.ToStringMonetaryAmount();
            }
        }

        public string CarryForwardNegativePreviousStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.CarryForwardNegativePrevious.ToStringMonetaryAmount();
            }
        }

        public string ContributorsPercentageStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Uses the percentage formatter, so the value is shown in percentage form and not
                // as money.
                return _this.ContributorsPercentage.ToStringPercentageValue();
            }
        }

        public string ExchangeRateStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Plain decimal ToString uses the current culture and keeps the stored scale. For
                // example, 1.2500m prints with all four decimal places, unlike the monetary
                // formatting used elsewhere.
                return _this.ExchangeRate.ToString();
            }
        }

        public string NewAdvanceStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var currencyStr  = Strings.Currencies.StringOf(_this.Currency);
                var currencyVal  = _this.NewAdvance;
                return currencyVal.ToStringMonetaryAmount() + (currencyStr == "" ? "" : " " + currencyStr);
            }
        }

        public string OpeningBalanceStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.OpeningBalance.ToStringMonetaryAmount();
            }
        }

        public string US_ContributorsShareStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.US_ContributorsShare.ToStringMonetaryAmount();
            }
        }

        public string US_DeductionsStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.US_Deductions.ToStringMonetaryAmount();
            }
        }

        public string US_GrossStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.US_Gross.ToStringMonetaryAmount();
            }
        }

        public string US_MinimumNotMetCarriedForwardStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.US_MinimumNotMetCarriedForward.ToStringMonetaryAmount();
            }
        }

        public string US_NetStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.US_Net.ToStringMonetaryAmount();
            }
        }

        public string US_NetPaymentStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var currencyStr = Strings.Currencies.StringOf(_this.Currency);
                // Unlike Totals_NetPaymentStr, this net-payment string adds the currency suffix
                // even without "InCurrency" in its name.
                return _this.US_NetPayment.ToStringMonetaryAmount() + (currencyStr == "" ? "" : " " + currencyStr);
            }
        }

        public string US_NetPaymentInCurrencyStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var currencyStr  = Strings.Currencies.StringOf(_this.Currency);
                var currencyVal  = _this.US_NetPaymentInCurrency;
                return currencyVal.ToStringMonetaryAmount() + (currencyStr == "" ? "" : " " + currencyStr);
            }
        }

        public string US_PaymentCarriedForwardStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.US_PaymentCarriedForward.ToStringMonetaryAmount();
            }
        }

        public string US_EstimatedTaxOnAmountStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.US_EstimatedTaxOnAmount.ToStringMonetaryAmount();
            }
        }

        public string US_EstimatedTaxOnAmountInCurrencyStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var currencyStr  = Strings.Currencies.StringOf(_this.Currency);
                var currencyVal  = _this.US_EstimatedTaxOnAmountInCurrency;
                return currencyVal.ToStringMonetaryAmount() + (currencyStr == "" ? "" : " " + currencyStr);
            }
        }

        public string NonUS_ContributorsShareStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.NonUS_ContributorsShare.ToStringMonetaryAmount();
            }
        }

        public string NonUS_DeductionsStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.NonUS_Deductions.ToStringMonetaryAmount();
            }
        }

        public string NonUS_GrossStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.NonUS_Gross.ToStringMonetaryAmount();
            }
        }

        public string NonUS_MinimumNotMetCarriedForwardStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.NonUS_MinimumNotMetCarriedForward.ToStringMonetaryAmount();
            }
        }

        public string NonUS_NetEarningsStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.NonUS_NetEarnings.ToStringMonetaryAmount();
            }
        }

        public string NonUS_NetStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.NonUS_Net.ToStringMonetaryAmount();
            }
        }

        public string NonUS_NetPaymentInCurrencyStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var currencyStr  = Strings.Currencies.StringOf(_this.Currency);
                var currencyVal  = _this.NonUS_NetPaymentInCurrency;
                return currencyVal.ToStringMonetaryAmount() + (currencyStr == "" ? "" : " " + currencyStr);
            }
        }

        public string NonUS_PaymentCarriedForwardStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.NonUS_PaymentCarriedForward.ToStringMonetaryAmount();
            }
        }

        public string NonUS_EstimatedTaxOnAmountStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.NonUS_EstimatedTaxOnAmount.ToStringMonetaryAmount();
            }
        }

        public string NonUS_EstimatedTaxOnAmountInCurrencyStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var currencyStr  = Strings.Currencies.StringOf(_this.Currency);
                var currencyVal  = _this.NonUS_EstimatedTaxOnAmountInCurrency;
                return currencyVal.ToStringMonetaryAmount() + (currencyStr == "" ? "" : " " + currencyStr);
            }
        }

        public string Totals_ClosingBalanceStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.Totals_ClosingBalance.ToStringMonetaryAmount();
            }
        }

        public string Totals_DeductionsStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.Totals_Deductions.ToStringMonetaryAmount();
            }
        }

        public string Totals_GrossStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.Totals_Gross.ToStringMonetaryAmount();
            }
        }

        public string Totals_MinimumNotMetCarriedForwardStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.Totals_MinimumNotMetCarriedForward.ToStringMonetaryAmount();
            }
        }

        public string Totals_NetEarningsStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.Totals_NetEarnings.ToStringMonetaryAmount();
            }
        }

        public string Totals_NetPaymentStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Shown without a currency suffix, although US_NetPaymentStr has one.
                return _this.Totals_NetPayment.ToStringMonetaryAmount();
            }
        }

        public string Totals_PaymentCarriedForwardStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.Totals_PaymentCarriedForward.ToStringMonetaryAmount();
            }
        }

        public string Totals_EstimatedTaxOnAmountStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.Totals_EstimatedTaxOnAmount.ToStringMonetaryAmount();
            }
        }

        public string Totals_EstimatedTaxOnAmountInCurrencyStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var currencyStr  = Strings.Currencies.StringOf(_this.Currency);
                var currencyVal  = _this.Totals_EstimatedTaxOnAmountInCurrency;
                return currencyVal.ToStringMonetaryAmount() + (currencyStr == "" ? "" : " " + currencyStr);
            }
        }

        public string Actual_LicenseFeeStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.Actual_LicenseFee.ToStringMonetaryAmount();
            }
        }

        public string Actual_GrossRoyaltyStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _this.Actual_GrossRoyalty.ToStringMonetaryAmount();
            }
        }

#endregion // String accesors from object data


        /// <summary>
        /// Returns true when the type of the statement is worth showing in listings, that is when it
        /// is not the default type.
        /// </summary>
        protected bool AllowShowTypeInList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // True for every type except StatementType.Regular, the DefaultType constant.
                return _this.Type != DefaultType;
            }
        }
        

        #region Construction, destruction, cleaning up

        /// <summary>
        /// Initializes the statement without any data. (except an ID).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Statement()
        {
            // Starts from StatementFields, so the four strings are empty, all amounts are zero,
            // the dates hold DateTime.MinValue, UpdatedAt is null and FileHash is null.
            _this              = new StatementFields();
            // Each new statement gets a fresh Guid, so two statements made with this constructor
            // never share an ID.
            _this.ID           = Guid.NewGuid();
            _this.Status       = DefaultStatus;
            _this.Type         = DefaultType;
            // Records CurrentParseVersion. The value stays in memory only, because the persisted
            // record has no ParseVersion.
            _this.ParseVersion = CurrentParseVersion;
        }

        /// <summary>
        /// Initializes the statement by copying another statement, including its ID
        /// and all other data of the source.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Statement(Statement srcStatement)
        {
            // The copy keeps the source ID, so the copy and the source report the same id and
            // match the same sales in DeleteLinkedSales.
            _this = new StatementFields(srcStatement._this);
        }

        #endregion // Construction, destruction, cleaning up

        /// <summary>
        /// Assigned only by the parameterless constructor.
        /// </summary>
        protected const byte CurrentParseVersion = 3;

        /// <summary>
        /// Used by the parameterless constructor. DefaultType is also the value AllowShowTypeInList
        /// hides.
        /// </summary>
        public const StatementStatus DefaultStatus = StatementStatus.Added;
        public const StatementType DefaultType = StatementType.Regular;


        /// <summary>
        /// Deletes the statement's sales and its original file. Taking the statement itself out of
        /// the statements it belongs to is up to their owner.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Delete()
        {
            // Delete all sales
            DeleteLinkedSales();

            // Sales are removed before the file. A failure while deleting the file is reported
            // through Global.ReportError with its message and then swallowed, so Delete does not
            // throw for file errors. An exception from DeleteLinkedSales is not caught here.
            try
            {
                // File.Exists returns false for a null or empty path and for a missing file, so a
                // statement whose FileOrigPath is still empty skips the delete without raising an
                // error.
                if (File.Exists(_this.FileOrigPath))
                    File.Delete(_this.FileOrigPath);
            }
            catch (Exception ex) { Global.ReportError(ex.Message); }
        }

        /// <summary>
        /// Whether the statement's sales may be changed: not once it is processed.
        /// </summary>
        public bool IsModifiable() => _this.Status != StatementStatus.Processed;

        /// <summary>
        /// Deletes all the sales from the database for this statement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteLinkedSales()
        {
            // ToList takes a snapshot of the matching sales first, so removals do not happen while
            // App.CUR.Sales is being enumerated. Sales with a null Statement give a null ID, which
            // never equals a Guid, so they are left alone.
            foreach (Sale sale in App.CUR.Sales.Where(sale => sale.Statement?.ID == _this.ID).ToList())
                App.CUR.Sales.Remove(sale);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer)
        {
            // The whole record is written by the field object, so the layout lives in
            // StatementFields.PersistData.
            _this.PersistData(writer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            // Returns the field object's result, which is true whenever reading completes without
            // an exception.
            return _this.UnpersistData(reader, persistID);
        }
    }
}
