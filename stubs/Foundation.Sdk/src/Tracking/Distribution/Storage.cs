// Stands in for the offline storage of Foundation.Tracking.Distribution in the maker's SDK (event
// records kept in a file until they are sent), which is not available.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation.Annotations;
using NLog;

namespace Foundation.Tracking.Distribution.Storage
{
    /// <summary>One serialized event with the time it was stored and the number of failed sends.</summary>
    public sealed class EventRecord
    {
        public EventRecord(byte[] what, DateTimeOffset created, int attempts = 0)
        {
            What = Check.NotNull(what, nameof(what));
            Created = created;
            Attempts = attempts;
        }

        public byte[] What { get; }

        public DateTimeOffset Created { get; }

        public int Attempts { get; set; }
    }

    /// <summary>Each record as its creation time, its attempts, its length and its bytes.</summary>
    public sealed class DefaultEventRecordSerializationStrategy : IDisposable
    {
        public DefaultEventRecordSerializationStrategy(long maxRecordSize)
        {
            MaxRecordSize = maxRecordSize;
        }

        public long MaxRecordSize { get; }

        public void Write(BinaryWriter writer, EventRecord record)
        {
            writer.Write(record.Created.UtcTicks);
            writer.Write(record.Attempts);
            writer.Write(record.What.Length);
            writer.Write(record.What);
        }

        public EventRecord Read(BinaryReader reader)
        {
            var created = new DateTimeOffset(reader.ReadInt64(), TimeSpan.Zero);
            var attempts = reader.ReadInt32();
            var length = reader.ReadInt32();
            if (length < 0 || length > MaxRecordSize)
            {
                throw new InvalidDataException("The stored event record is damaged.");
            }

            return new EventRecord(reader.ReadBytes(length), created, attempts);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The records waiting to be sent.</summary>
    public interface IEventStorage
    {
        int Count { get; }

        bool Add(EventRecord record);

        IReadOnlyList<EventRecord> Peek(int count);

        void Remove(IEnumerable<EventRecord> records);

        /// <summary>Writes the records' changed state (their attempts) through.</summary>
        void Update();
    }

    /// <summary>
    /// Keeps the records in memory and in a file, which is read back when the storage is opened
    /// again, so unsent events outlive the process.
    /// </summary>
    public sealed class FileEventStorage : IEventStorage
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly DefaultEventRecordSerializationStrategy _strategy;
        private readonly string _path;
        private readonly List<EventRecord> _records = new List<EventRecord>();

        public FileEventStorage(DefaultEventRecordSerializationStrategy strategy, string path)
        {
            _strategy = Check.NotNull(strategy, nameof(strategy));
            _path = Check.NotEmpty(path, nameof(path));
            Load();
        }

        public int Count
        {
            get
            {
                lock (_records)
                {
                    return _records.Count;
                }
            }
        }

        public bool Add(EventRecord record)
        {
            Check.NotNull(record, nameof(record));
            if (record.What.Length > _strategy.MaxRecordSize)
            {
                return false;
            }

            lock (_records)
            {
                _records.Add(record);
                Save();
            }

            return true;
        }

        public IReadOnlyList<EventRecord> Peek(int count)
        {
            lock (_records)
            {
                return _records.Take(count).ToArray();
            }
        }

        public void Remove(IEnumerable<EventRecord> records)
        {
            lock (_records)
            {
                foreach (var record in records.ToArray())
                {
                    _records.Remove(record);
                }

                Save();
            }
        }

        public void Update()
        {
            lock (_records)
            {
                Save();
            }
        }

        private void Load()
        {
            if (!File.Exists(_path))
            {
                return;
            }

            try
            {
                using var reader = new BinaryReader(File.OpenRead(_path));
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    _records.Add(_strategy.Read(reader));
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidDataException)
            {
                Logger.Warn(e, "The offline event storage '{0}' could not be read; its events are dropped.", _path);
            }
        }

        private void Save()
        {
            try
            {
                var temporaryPath = _path + ".tmp";
                using (var writer = new BinaryWriter(File.Create(temporaryPath)))
                {
                    foreach (var record in _records)
                    {
                        _strategy.Write(writer, record);
                    }
                }

                if (File.Exists(_path))
                {
                    File.Delete(_path);
                }

                File.Move(temporaryPath, _path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidDataException)
            {
                Logger.Warn(e, "The offline event storage '{0}' could not be written.", _path);
            }
        }
    }
}
