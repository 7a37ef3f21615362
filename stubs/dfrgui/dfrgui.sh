#!/bin/sh
# Stand-in for Windows' Disk Defragmenter (dfrgui.exe), installed at /dfrgui.exe: the path that the
# main window's Defrag button (FrmFirst.Tools.cs) builds from the System folder, which is empty on Mono.
# The defragmenter is a Windows host program; this one only says what it is and exits.
echo "dfrgui: stand-in for the Windows disk defragmenter; nothing is defragmented."
