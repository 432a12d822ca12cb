# Placeholder for ExportCertificateHash.ps1, which Storage.ExportCertificateHash reads and does not run: its text is not in the source tree.
