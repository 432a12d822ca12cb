' Placeholder for CustomReboot.vbs, the custom-reboot task-sequence script: its text is not in the source tree.
