// Stand-in for Autodesk Revit's API (the host program): transactions and failure handling (changes are not undone).
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Transaction : IDisposable
    {
        private FailureHandlingOptions options = new FailureHandlingOptions();
        private TransactionStatus status;

        public Transaction(Document document, string name)
        {
        }

        /// <summary>Stand-in: the failures the next Commit hands to the failures preprocessor.</summary>
        public IList<FailureMessageAccessor> Failures { get; } = new List<FailureMessageAccessor>();

        public TransactionStatus Start() => status = TransactionStatus.Started;
        public TransactionStatus RollBack() => status = TransactionStatus.RolledBack;
        public TransactionStatus GetStatus() => status;
        public FailureHandlingOptions GetFailureHandlingOptions() => options;
        public void SetFailureHandlingOptions(FailureHandlingOptions options) => this.options = options;

        /// <summary>Runs the preprocessor on the failures; ProceedWithRollBack rolls back.</summary>
        public TransactionStatus Commit()
        {
            // Commit runs whatever the status is here; Revit throws when the transaction was not
            // started.
            var result = options.Preprocessor?.PreprocessFailures(new FailuresAccessor(Failures));
            Failures.Clear();
            return status = result == FailureProcessingResult.ProceedWithRollBack ? TransactionStatus.RolledBack : TransactionStatus.Committed;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started)
                RollBack();
        }
    }

    public class TransactionGroup : IDisposable
    {
        private TransactionStatus status;

        public TransactionGroup(Document document, string name)
        {
        }

        public TransactionStatus Start() => status = TransactionStatus.Started;
        public TransactionStatus Commit() => status = TransactionStatus.Committed;
        public TransactionStatus RollBack() => status = TransactionStatus.RolledBack;
        public TransactionStatus GetStatus() => status;

        public void Dispose()
        {
            if (status == TransactionStatus.Started)
                RollBack();
        }
    }

    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor)
        {
            Preprocessor = preprocessor;
            return this;
        }

        /// <summary>
        /// The argument is ignored here; in Revit it sets whether failures are cleared after a
        /// rollback.
        /// </summary>
        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback) => this;
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public class FailuresAccessor
    {
        private readonly IList<FailureMessageAccessor> failures;

        internal FailuresAccessor(IList<FailureMessageAccessor> failures) => this.failures = failures;

        public IList<FailureMessageAccessor> GetFailureMessages() => new List<FailureMessageAccessor>(failures);

        public void DeleteWarning(FailureMessageAccessor failure) => failures.Remove(failure);
    }

    public class FailureMessageAccessor
    {
        private readonly FailureSeverity severity;

        /// <summary>Stand-in: a failure of the given severity.</summary>
        public FailureMessageAccessor(FailureSeverity severity) => this.severity = severity;

        public FailureSeverity GetSeverity() => severity;
    }
}
