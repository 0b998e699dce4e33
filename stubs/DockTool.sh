#!/bin/sh
# Stand-in for the dock's firmware tool: like it, it leaves a report in the temp file that
# FWU_C.CmdProcess reads, and exits with the code in DOCKTOOL_EXIT (0 when unset).
echo "DockTool.sh ran with: $*" > "${TMPDIR:-/tmp}/ThinkPad_USB-C_Dock_Gen2_FW_Vers_tmp"
exit "${DOCKTOOL_EXIT:-0}"
