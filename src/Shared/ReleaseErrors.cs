/*
 * Answers release validation questions for one model and turns the answers into messages. Each
 * check (a missing birth date, a birth date set after or on the shooting date, an enhanced type
 * not chosen) is asked of the model on first read. The answer is then held in a nullable field
 * until Type_Changed or BirthDate_Changed clears it. BirthDate_ErrorString and
 * Enhanced_ErrorString each pick at most one message, and ErrorStringHtml stacks the non-null ones
 * one per line. The error count comes from the model's own ErrorCount, apart from the three
 * checks.
 */
using System.Text;

namespace EldaTro.Shared
{
    public class ReleaseErrors
    {
        /// <summary>
        /// Only ErrorCount reads this flag; when it is false, every read of ErrorCount asks the
        /// model again and _Count is never filled.
        /// </summary>
        protected bool EnableCache;
        protected IReleaseErrors _Model;
        /// <summary>
        /// null means not asked yet or cleared by a *_Changed method, and the next read asks the
        /// model again; the same holds for the three check fields below.
        /// </summary>
        protected int? _Count;
        protected bool? _BirthDate_NullError;
        protected bool? _BirthDate_InPastOrFuture;
        protected bool? _Enhanced_UndefinedError;

        protected bool BirthDate_NullError
        {
            get
            {
                {
                    if (!_BirthDate_NullError.HasValue)
                        _BirthDate_NullError = _Model.BirthDate_NullError();

                    return _BirthDate_NullError.Value;
                }
            }
        }

        protected string BirthDate_NullErrorString
        {
            get
            {
                return $"Missing Birth date for '{_Model.ModelName}' listed under Release \"People or Property\"";
            }
        }

        protected bool BirthDate_InPastOrFuture
        {
            get
            {
                {
                    if (!_BirthDate_InPastOrFuture.HasValue)
                        _BirthDate_InPastOrFuture = _Model.BirthDate_InPastOrFuture();

                    return _BirthDate_InPastOrFuture.Value;
                }
            }
        }

        protected string BirthDate_InPastOrFutureString
        {
            get
            {
                return $"Birth date for '{_Model.ModelName}' set after or ON shooting date:\n {_Model.GetBirthdateString()} and {_Model.GetShootingDateString()}";
            }
        }

        protected bool Enhanced_UndefinedError
        {
            get
            {
                {
                    if (!_Enhanced_UndefinedError.HasValue)
                        _Enhanced_UndefinedError = _Model.Enhanced_UndefinedError();

                    return _Enhanced_UndefinedError.Value;
                }
            }
        }

        protected string Enhanced_UndefinedErrorString
        {
            get
            {
                return "Enhanced Release Selected and must select an enhanced release type";
            }
        }

        public int ErrorCount
        {
            get
            {
                if (EnableCache)
                {
                    if (!_Count.HasValue)
                        _Count = _Model.ErrorCount();

                    return _Count.Value;
                }
                else
                    return _Model.ErrorCount();
            }
        }

        public bool HasErrors
        {
            get
            {
                // Follows the model's count only; the three cached checks are not consulted here.
                return ErrorCount > 0;
            }
        }

        public string ErrorStringHtml
        {
            get
            {
                // Each non-empty message becomes one line ending in Environment.NewLine, and no
                // HTML tags are added; with no errors the result is an empty string.
                var sb = new StringBuilder();
                AppendErrorStringIfError(sb, BirthDate_ErrorString);
                AppendErrorStringIfError(sb, Enhanced_ErrorString);
                return sb.ToString();
            }
        }

        public ReleaseErrors(IReleaseErrors model)
        {
            _Model = model;

            _Count = null;
            _BirthDate_NullError = null;
            _BirthDate_InPastOrFuture = null;
            _Enhanced_UndefinedError = null;
        }

        public string BirthDate_ErrorString
        {
            get
            {
                // The null check comes first, so a missing birth date reports only the
                // missing-date message and never the date comparison.
                if (BirthDate_NullError)
                    return BirthDate_NullErrorString;

                if (BirthDate_InPastOrFuture)
                    return BirthDate_InPastOrFutureString;

                // null, not an empty string, means no birth-date error; AppendErrorStringIfError
                // skips both.
                return null;
            }
        }

        public string Enhanced_ErrorString
        {
            get
            {
                if (Enhanced_UndefinedError)
                    return Enhanced_UndefinedErrorString;

                return null;
            }
        }

        protected void AppendErrorStringIfError(StringBuilder sb, string errorStr)
        {
            if (string.IsNullOrEmpty(errorStr))
                return;

            sb.AppendLine(errorStr);
        }

        public void Type_Changed()
        {
            // A type change can alter every check, so all cached answers and the count are
            // dropped.
            _BirthDate_NullError = null;
            _BirthDate_InPastOrFuture = null;
            _Enhanced_UndefinedError = null;
            _Count = null;
        }

        public void BirthDate_Changed()
        {
            // The enhanced-type answer keeps its cached value; the count is dropped as well, so
            // the next ErrorCount asks the model again.
            _BirthDate_NullError = null;
            _BirthDate_InPastOrFuture = null;
            _Count = null;
        }
    }
}
