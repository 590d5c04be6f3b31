using System.Linq;

namespace EldaTro.Shared;

public class Batches : PersistableRootCollection<Batch>
{
    protected int BatchNameChanges = 0;

    protected override int PersistID
    {
        get => PersistID_Batches;
    }

    protected override string NameForFile
    {
        get => "Batches";
    }

    public override void Add(Batch batch)
    {
        // The batch can either be BEING ADDED (which means you just created a new one) or UPDATED.
        // Either way the collection is marked for saving.

        // Batches are matched by ID, so passing an existing batch does not add a duplicate; it is
        // only saved.
        if (!this.Any(i => i.ID == batch.ID))
            base.Add(batch);
        else
            NotifyItemChanged(batch, true);
    }

    public new void Remove(Batch batch)
    {
        BatchNameChanges++;

        base.Remove(batch);
    }
}
