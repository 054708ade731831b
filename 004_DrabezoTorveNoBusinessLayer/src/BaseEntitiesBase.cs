/*
 * Base classes for in-memory lists of entities that carry an integer Id, built on the locked Items
 * list of the enumerable base. BaseEntities adds lookup by Id and a change check over the table
 * that GetData returns, and leaves loading, adding, updating and deleting to subclasses.
 * BaseEntitiesWithDataTable backs the list with a typed DataTable that is loaded on first use and
 * rebuilt by Refresh. It also keeps the table and Items in step when an entity is deleted.
 */
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Defines a base entities management class that takes care of the repetative task 
    /// of managing entities with Id and OwnerId available as properties.
    /// </summary>
    /// <typeparam name="T">The type of the entity.</typeparam>
    public abstract class BaseEntities<T> : BaseEnumerable<T>
        where T : BusinessObject, IEntity
    {
        public BaseEntities(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        public virtual bool HasOwnerId { get { return false; } }

        public virtual bool HasSequenceNo { get { return false; } }

        public virtual bool HasActive { get { return false; } }

        /// <summary>
        /// Gets the <see cref="T"/> with the specified index.
        /// </summary>
        public T this[int index] // type indexer
        {
            // Reads Items without taking Lock; an index outside 0..Count-1 throws from the list.
            get { return Items[index]; }
        }

        public abstract void Refresh();

        public virtual bool Contains(int aId)
        {
            return FindById(aId) is not null;
        }

        public virtual T FindById(int aId)
        {
            lock (Lock)
            {
                // With duplicate ids the earliest item wins; null comes back when no item matches
                // or when Items is null.
                return Items?.FirstOrDefault(l => l.Id == aId);
            }
        }

        public abstract DataTable GetData(bool aWithBlank = false);
        public abstract T AddNew();
        public abstract void Update();
        public abstract bool Delete(int aId);

        public bool IsChanged
        {
            get
            {
                // GetChanges returns null when no row is added, modified or deleted, so that case
                // counts as unchanged.
                if (GetData().GetChanges() is null)
                {
                    return false;
                }
                else
                {
                    return GetData().GetChanges().Rows.Count > 0;
                }
            }
        }
    }

    public abstract class BaseEntitiesWithDataTable<TTable, T> : BaseEntities<T>
        where TTable : DataTable
        where T : BusinessObject, IEntity
    {
        protected TTable _data;

        protected BaseEntitiesWithDataTable(ConnectedUser aConnectedUser) : base(aConnectedUser) { }

        protected abstract T CreateEntity(DataRow row);
        protected abstract TTable LoadData();

        protected TTable Data
        {
            get
            {
                if (_data is null)
                {
                    _data = LoadData();
                }
                return _data;
            }
        }

        public override void Refresh()
        {
            lock (Lock)
            {
                // The table is reloaded before Items is rebuilt from it. The swap happens under
                // Lock, so an enumeration copies either the old list or the new one.
                _data = LoadData();
                Items = Data.Rows
                            .Cast<DataRow>()
                            .Select(CreateEntity)
                            .ToList();
            }
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            return Data;
        }

        public override bool Delete(int aId)
        {
            lock (Lock)
            {
                T lEntity = FindById(aId);
                if (lEntity is null) { return false; }

                lEntity.Delete("");
                // Rows already marked Deleted are skipped, because reading a column of a deleted
                // row throws. The table needs an int column named Id.
                DataRow row = Data.Rows.Cast<DataRow>()
                                      .FirstOrDefault(r => r.RowState != DataRowState.Deleted && (int)r["Id"] == aId);
                // An Added row is removed outright; any other row is only marked Deleted, so
                // IsChanged still reports it.
                row?.Delete();
                Items.Remove(lEntity);
                return true;
            }
        }
    }
}
