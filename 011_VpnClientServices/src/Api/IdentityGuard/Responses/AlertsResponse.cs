/*
 * Describes the shape of a paged alerts reply so Newtonsoft.Json can turn its JSON into objects.
 * There are no methods, only a graph of settable properties. The outer class carries four page
 * counters and a Content sequence. Each Content item wraps timestamps, flags and identifiers
 * around a Payload, which nests Information (with its Masked and PasswordInfo children), Source
 * and Scores. Properties marked with JsonProperty bind to the quoted key, and all others bind by
 * their own name without regard to letter case.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Vpn.Client.Services.Api.IdentityGuard.Responses
{
    /// <summary>
    /// Root of the reply. Nothing here checks the counters against each other or against Content.
    /// With Total 45 and PageSize 20, TotalPages holds whatever the JSON sent rather than a value
    /// computed from those two, so read the received TotalPages instead of recomputing it.
    /// </summary>
    public sealed class AlertsResponse
    {
        /// <summary>
        /// The four counters are plain ints, so a key missing from the JSON leaves its counter at
        /// 0. A Page of 0 therefore cannot be told apart from a missing page key.
        /// </summary>
        private int _totalPages;

        private int _pageSize;

        private int _page;

        private int _total;

        /// <summary>
        /// Stays null when the reply has no content key or sends null, so check for null before
        /// enumerating. An empty JSON array gives an empty sequence instead.
        /// </summary>
        private IEnumerable<AlertsResponseContent> _content;

        public int TotalPages
        {
            get
            {
                return this._totalPages;
            }
            set
            {
                this._totalPages = value;
            }
        }

        public int PageSize
        {
            get
            {
                return this._pageSize;
            }
            set
            {
                this._pageSize = value;
            }
        }

        public int Page
        {
            get
            {
                return this._page;
            }
            set
            {
                this._page = value;
            }
        }

        public int Total
        {
            get
            {
                return this._total;
            }
            set
            {
                this._total = value;
            }
        }

        /// <summary>
        /// The setter stores the given sequence itself, so a lazily evaluated query assigned here
        /// runs again each time it is enumerated.
        /// </summary>
        public IEnumerable<AlertsResponseContent> Content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
            }
        }

        /// <summary>
        /// Second set of person fields, reached through AlertsInformation.Masked, with the same
        /// names as there minus Country and Zip. Unlike every other nested type it is a class, not
        /// a record, so two instances holding identical strings are still unequal under == and
        /// Equals.
        /// </summary>
        public sealed class AlertsMasked
        {
            private string _email;

            private string _telephone;

            private string _fullname;

            private string _address;

            private string _username;

            private string _state;

            private string _name;

            private string _city;

            public string Email
            {
                get
                {
                    return this._email;
                }
                set
                {
                    this._email = value;
                }
            }

            public string Telephone
            {
                get
                {
                    return this._telephone;
                }
                set
                {
                    this._telephone = value;
                }
            }

            public string Fullname
            {
                get
                {
                    return this._fullname;
                }
                set
                {
                    this._fullname = value;
                }
            }

            public string Address
            {
                get
                {
                    return this._address;
                }
                set
                {
                    this._address = value;
                }
            }

            public string Username
            {
                get
                {
                    return this._username;
                }
                set
                {
                    this._username = value;
                }
            }

            public string State
            {
                get
                {
                    return this._state;
                }
                set
                {
                    this._state = value;
                }
            }

            public string Name
            {
                get
                {
                    return this._name;
                }
                set
                {
                    this._name = value;
                }
            }

            public string City
            {
                get
                {
                    return this._city;
                }
                set
                {
                    this._city = value;
                }
            }
        }

        /// <summary>
        /// Password details nested under AlertsInformation. Its generated record equality compares
        /// all four backing fields, but the encryption-method sequence compares by reference. Two
        /// copies deserialized from the same JSON are therefore unequal whenever that list is
        /// non-null.
        /// </summary>
        public sealed record AlertsPasswordInfo
        {
            private string _passwordLastChars;

            /// <summary>
            /// Held as int rather than bool, so a missing key leaves 0, indistinguishable from an
            /// explicit 0. PasswordClear behaves the same way.
            /// </summary>
            private int _passwordIsEncrypted;

            private int _passwordClear;

            private IEnumerable<string> _passwordEncryptionMethod;

            /// <summary>
            /// The attribute maps the snake_case key. Without it the property would match only a
            /// key spelled PasswordLastChars in some letter case, since Newtonsoft's name matching
            /// ignores case but not underscores.
            /// </summary>
            [JsonProperty("password_last_chars")]
            public string PasswordLastChars
            {
                get
                {
                    return this._passwordLastChars;
                }
                set
                {
                    this._passwordLastChars = value;
                }
            }

            [JsonProperty("password_is_encrypted")]
            public int PasswordIsEncrypted
            {
                get
                {
                    return this._passwordIsEncrypted;
                }
                set
                {
                    this._passwordIsEncrypted = value;
                }
            }

            [JsonProperty("password_clear")]
            public int PasswordClear
            {
                get
                {
                    return this._passwordClear;
                }
                set
                {
                    this._passwordClear = value;
                }
            }

            /// <summary>
            /// A missing key leaves this null, while an empty JSON array gives an empty sequence.
            /// </summary>
            [JsonProperty("password_encryption_method")]
            public IEnumerable<string> PasswordEncryptionMethod
            {
                get
                {
                    return this._passwordEncryptionMethod;
                }
                set
                {
                    this._passwordEncryptionMethod = value;
                }
            }
        }

        /// <summary>
        /// Detail block of a payload. It holds the person fields in plain form alongside a Masked
        /// object with the same names, plus Domain, Password, Uid, Country and Zip, which the
        /// masked set lacks. Because Masked is a class, record equality compares it by reference,
        /// so two separately deserialized values differ whenever Masked is non-null.
        /// </summary>
        public sealed record AlertsInformation
        {
            private string _domain;

            private AlertsMasked _masked;

            private string _email;

            private string _password;

            /// <summary>
            /// Ingested and breach dates are kept as strings, and this type neither parses nor
            /// validates them. Callers that compare or sort them must parse them first, and a
            /// format change in the JSON surfaces only at that point.
            /// </summary>
            private string _ingestedDate;

            private string _uid;

            private string _breachDate;

            private AlertsPasswordInfo _passwordInfo;

            private string _telephone;

            private string _fullname;

            private string _address;

            private string _username;

            private string _state;

            private string _name;

            private string _country;

            /// <summary>
            /// A string keeps a code such as 01234 intact, whereas an int would have stored 1234
            /// and dropped the leading zero.
            /// </summary>
            private string _zip;

            private string _city;

            public string Domain
            {
                get
                {
                    return this._domain;
                }
                set
                {
                    this._domain = value;
                }
            }

            public AlertsMasked Masked
            {
                get
                {
                    return this._masked;
                }
                set
                {
                    this._masked = value;
                }
            }

            public string Email
            {
                get
                {
                    return this._email;
                }
                set
                {
                    this._email = value;
                }
            }

            public string Password
            {
                get
                {
                    return this._password;
                }
                set
                {
                    this._password = value;
                }
            }

            /// <summary>
            /// Maps the snake_case key ingested_date. The unattributed Uid and Domain beside it
            /// bind by name instead.
            /// </summary>
            [JsonProperty("ingested_date")]
            public string IngestedDate
            {
                get
                {
                    return this._ingestedDate;
                }
                set
                {
                    this._ingestedDate = value;
                }
            }

            public string Uid
            {
                get
                {
                    return this._uid;
                }
                set
                {
                    this._uid = value;
                }
            }

            [JsonProperty("breach_date")]
            public string BreachDate
            {
                get
                {
                    return this._breachDate;
                }
                set
                {
                    this._breachDate = value;
                }
            }

            /// <summary>
            /// A missing password_info key leaves this null, so read
            /// PasswordInfo?.PasswordLastChars rather than dereferencing it directly.
            /// </summary>
            [JsonProperty("password_info")]
            public AlertsPasswordInfo PasswordInfo
            {
                get
                {
                    return this._passwordInfo;
                }
                set
                {
                    this._passwordInfo = value;
                }
            }

            public string Telephone
            {
                get
                {
                    return this._telephone;
                }
                set
                {
                    this._telephone = value;
                }
            }

            public string Fullname
            {
                get
                {
                    return this._fullname;
                }
                set
                {
                    this._fullname = value;
                }
            }

            public string Address
            {
                get
                {
                    return this._address;
                }
                set
                {
                    this._address = value;
                }
            }

            public string Username
            {
                get
                {
                    return this._username;
                }
                set
                {
                    this._username = value;
                }
            }

            public string State
            {
                get
                {
                    return this._state;
                }
                set
                {
                    this._state = value;
                }
            }

            public string Name
            {
                get
                {
                    return this._name;
                }
                set
                {
                    this._name = value;
                }
            }

            public string Country
            {
                get
                {
                    return this._country;
                }
                set
                {
                    this._country = value;
                }
            }

            public string Zip
            {
                get
                {
                    return this._zip;
                }
                set
                {
                    this._zip = value;
                }
            }

            public string City
            {
                get
                {
                    return this._city;
                }
                set
                {
                    this._city = value;
                }
            }
        }

        /// <summary>
        /// Describes where a payload came from. Its Type is independent of AlertsPayload.Type and
        /// AlertsResponseContent.Type, and nothing here keeps the three in step.
        /// </summary>
        public sealed record AlertsSource
        {
            private string _description;

            private string _name;

            private string _source;

            private string _recommendations;

            private string _exposureDate;

            private string _type;

            public string Description
            {
                get
                {
                    return this._description;
                }
                set
                {
                    this._description = value;
                }
            }

            public string Name
            {
                get
                {
                    return this._name;
                }
                set
                {
                    this._name = value;
                }
            }

            public string Source
            {
                get
                {
                    return this._source;
                }
                set
                {
                    this._source = value;
                }
            }

            public string Recommendations
            {
                get
                {
                    return this._recommendations;
                }
                set
                {
                    this._recommendations = value;
                }
            }

            /// <summary>
            /// This is the only property here with an attribute, so it is the only one bound from a
            /// snake_case key. Description, Recommendations and the rest bind by name.
            /// </summary>
            [JsonProperty("exposure_date")]
            public string ExposureDate
            {
                get
                {
                    return this._exposureDate;
                }
                set
                {
                    this._exposureDate = value;
                }
            }

            public string Type
            {
                get
                {
                    return this._type;
                }
                set
                {
                    this._type = value;
                }
            }
        }

        /// <summary>
        /// Wrapper with one Value string, so the JSON must send an object around the score rather
        /// than a bare value. A score such as 7.5 arrives as text and must be parsed before any
        /// numeric comparison.
        /// </summary>
        public sealed record AlertsRiskScore
        {
            private string _value;

            public string Value
            {
                get
                {
                    return this._value;
                }
                set
                {
                    this._value = value;
                }
            }
        }

        public sealed record AlertsScores
        {
            private AlertsRiskScore _riskScore;

            /// <summary>
            /// The key contains a space, which no C# identifier can hold, so this attribute is the
            /// only way the property receives it. Without it, RiskScore stays null for every item.
            /// </summary>
            [JsonProperty("Risk Score")]
            public AlertsRiskScore RiskScore
            {
                get
                {
                    return this._riskScore;
                }
                set
                {
                    this._riskScore = value;
                }
            }
        }

        /// <summary>
        /// Body of one alert. It holds a Type string plus the Information, Source and Scores
        /// blocks, each null when its key is absent.
        /// </summary>
        public sealed record AlertsPayload
        {
            private string _type;

            private AlertsInformation _information;

            private AlertsSource _source;

            /// <summary>
            /// Nullable, so a missing key or JSON null gives null, which stays distinct from an
            /// explicit 0, unlike the plain int counters elsewhere in this file.
            /// </summary>
            private int? _validated;

            private AlertsScores _scores;

            public string Type
            {
                get
                {
                    return this._type;
                }
                set
                {
                    this._type = value;
                }
            }

            public AlertsInformation Information
            {
                get
                {
                    return this._information;
                }
                set
                {
                    this._information = value;
                }
            }

            public AlertsSource Source
            {
                get
                {
                    return this._source;
                }
                set
                {
                    this._source = value;
                }
            }

            public int? Validated
            {
                get
                {
                    return this._validated;
                }
                set
                {
                    this._validated = value;
                }
            }

            public AlertsScores Scores
            {
                get
                {
                    return this._scores;
                }
                set
                {
                    this._scores = value;
                }
            }
        }

        /// <summary>
        /// One entry of Content, combining bookkeeping fields with the Payload. Record equality
        /// compares all fourteen backing fields. Since Payload and its children are records too,
        /// the comparison recurses into them until it reaches AlertsMasked or the encryption-method
        /// sequence, both of which compare by reference.
        /// </summary>
        public sealed record AlertsResponseContent
        {
            /// <summary>
            /// DateTime is a value type, so a missing key leaves DateTime.MinValue rather than
            /// null; test against that value to detect absence. The same holds for UpdatedAt and
            /// SyncedAt.
            /// </summary>
            private DateTime _createdAt;

            private DateTime _updatedAt;

            private DateTime _syncedAt;

            /// <summary>
            /// Missing Notify or Realtime keys read as false, the same as an explicit false.
            /// </summary>
            private bool _notify;

            private bool _realtime;

            private string _product;

            /// <summary>
            /// With no attribute, this binds to workflowType or WorkflowType in any letter case but
            /// not to workflow_type. The same rule covers UserId and ProductUserKey.
            /// </summary>
            private string _workflowType;

            private string _id;

            private string _type;

            private string _category;

            private string _userId;

            /// <summary>
            /// Null when the item has no payload key. Code that walks Payload.Information or
            /// Payload.Scores.RiskScore.Value needs a null check at each level.
            /// </summary>
            private AlertsPayload _payload;

            private string _productUserKey;

            private string _state;

            public DateTime CreatedAt
            {
                get
                {
                    return this._createdAt;
                }
                set
                {
                    this._createdAt = value;
                }
            }

            public DateTime UpdatedAt
            {
                get
                {
                    return this._updatedAt;
                }
                set
                {
                    this._updatedAt = value;
                }
            }

            public DateTime SyncedAt
            {
                get
                {
                    return this._syncedAt;
                }
                set
                {
                    this._syncedAt = value;
                }
            }

            public bool Notify
            {
                get
                {
                    return this._notify;
                }
                set
                {
                    this._notify = value;
                }
            }

            public bool Realtime
            {
                get
                {
                    return this._realtime;
                }
                set
                {
                    this._realtime = value;
                }
            }

            public string Product
            {
                get
                {
                    return this._product;
                }
                set
                {
                    this._product = value;
                }
            }

            public string WorkflowType
            {
                get
                {
                    return this._workflowType;
                }
                set
                {
                    this._workflowType = value;
                }
            }

            public string Id
            {
                get
                {
                    return this._id;
                }
                set
                {
                    this._id = value;
                }
            }

            public string Type
            {
                get
                {
                    return this._type;
                }
                set
                {
                    this._type = value;
                }
            }

            public string Category
            {
                get
                {
                    return this._category;
                }
                set
                {
                    this._category = value;
                }
            }

            public string UserId
            {
                get
                {
                    return this._userId;
                }
                set
                {
                    this._userId = value;
                }
            }

            public AlertsPayload Payload
            {
                get
                {
                    return this._payload;
                }
                set
                {
                    this._payload = value;
                }
            }

            public string ProductUserKey
            {
                get
                {
                    return this._productUserKey;
                }
                set
                {
                    this._productUserKey = value;
                }
            }

            public string State
            {
                get
                {
                    return this._state;
                }
                set
                {
                    this._state = value;
                }
            }
        }
    }
}
