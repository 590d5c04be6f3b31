using System.Text.Json;
using EldaTro.Shared.Models;
using static EldaTro.Shared.Utility;

namespace EldaTro.Shared;

public class Batches : PersistableRootCollection<Batch>
{
    protected int BatchNameChanges = 0;

    protected override int PersistID
    {
        get => PersistAppStateEntities._Batches;
    }

    protected override string NameForFile
    {
        get => "Batches";
    }

    public override void Add(Batch batch)
    {
        // The batch can either be BEING ADDED (which means you just created a new one) or UPDATED.
        // Either way the command templates must be refreshed and the batch must be saved.

        using (var sfe = new UIBusyFor()) // To update the command templates in case a new batch was edited.
        {
            ApplyCommandTemplates();
        }

        var wasAdded = false;

        // Batches are matched by ID, so passing an existing batch does not add a duplicate; it is
        // only saved.
        if (!this.Exists(i => i.ID == batch.ID))
        {
            wasAdded = true;
            base.Add(batch);
        }

        var wasUpdated = batch.Updated();

        // Save the batch to file.
        batch.FileSave(BatchID(batch.Name));

        // The file is always saved, but the grid is refreshed only for a new batch or one whose
        // Updated() returned true.
        if ((wasAdded || wasUpdated) && dgvBatches != null)
        {
            sfui(() =>
            {
                batch.Row_Store(dgvBatches);

                // When several rows are selected, the selection collapses to the last row, and
                // only if that row's ID cell is found in the grid.
                if (dgvBatches.SelectedRows.Count > 1)
                {
                    dgvBatches.ClearSelection();

                    if (dgvBatches.ContainsRowByID((string)dgvBatches.Rows[dgvBatches.Rows.Count - 1].Cells["guiDGV_COL_84"].Value))
                    {
                        dgvBatches.Rows[dgvBatches.Rows.Count - 1].Selected = true;
                        dgvBatches.CurrentCell = dgvBatches.Rows[dgvBatches.Rows.Count - 1].Cells["guiDGV_COL_84"];
                    }
                }
            });
        }
    }

    public void Remove(Batch batch)
    {
        using (var sfe = new UIBusyFor())
        {
            BatchNameChanges++;

            base.Remove(batch);

            // The whole collection is saved after the removal, before the templates are refreshed.
            Save();

            ApplyCommandTemplates();
        }
    }
}
