REM Placeholder for diskpartclean.bat, the disk clean-up script: its text is not in the source tree.
