/*
 * An editor item for an object that owns a one-dimensional transfer function. It binds to the
 * owner rather than through binding info.
 */
using TelteRel.Interface.Data;
using System.Linq.Expressions;

namespace TelteRel.Core.Editors.PropertiesItems
{
    public class TransferFunctionItem : BuildedItem
    {
        public ITransferFunction1DOwner TransferFunction1DOwner => transferFunction1DOwner;

        public TransferFunctionItem(ITransferFunction1DOwner transferFunction1DOwner)
        {
            this.transferFunction1DOwner = transferFunction1DOwner;
            // Snapshot taken at construction; CancelChanges assigns this clone back to the owner's
            // TransferFunction1D property.
            originalTransferFunction = transferFunction1DOwner.TransferFunction1D.Clone();
        }

        public override void CancelChanges()
        {
            TransferFunction1DOwner.TransferFunction1D = originalTransferFunction;
        }
        private readonly ITransferFunction1DOwner transferFunction1DOwner;
        private readonly TransferFunction1D originalTransferFunction;
    }
}
