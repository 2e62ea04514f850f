/*
 * Carries one status string to OnUpdateStatus handlers; it is set only at construction.
 */
using System;

public class ProgressEventArgs : EventArgs {

    public ProgressEventArgs(string status) {
        Status = status;
    }

    public string Status { get; private set; }
}
