' Placeholder for CoreUtils.vbs, the custom-reboot helper script: its text is not in the source tree.
