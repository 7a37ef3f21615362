/*
 * Abstracts running an action in the background with progress, status text, cancellation and
 * posting back to the parent context.
 */
using System;

namespace ValsaTo.Core
{
    internal interface IBackgroundWorker
    {
        bool IsBusy { get; }

        bool CancellationPending { get; }

        void Cancel();

        void SetTaskText(string text);

        void StartTask(Action doAnalyse);

        void ReportProgress(int current, int max);

        void ParentSynchronizationContextPost(Action act);
    }
}
