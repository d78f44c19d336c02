#!/usr/bin/env bash
# Starts one program of the suite (README lists them). Build first: bash build.sh
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
case "${1:-}" in
  oxygen) mkdir -p /usr/share/Prism && exec mono-service --debug -l:/tmp/prism-oxygen.lock 039_PrismOxygen/bin/Prism.Oxygen/Debug/Prism.Oxygen.exe ;;
  server) exec xvfb-run -a mono 019_RenneTiaServer/bin/RenneTia.Server/Debug/RenneTia.Server.exe ;;
  shell) shift; exec mono 012_PrismShell/bin/Prism.Shell/Debug/Prism.Shell.exe "$@" ;;
  web) exec bash 006_PrismWebApplication/site.sh "${2:-8080}" ;;
  psm) shift; exec xvfb-run -a mono 016_PrismStudioModel/example/bin/Prism.StudioModel.Example/Debug/Prism.StudioModel.Example.exe "$@" ;;
  console) exec xvfb-run -a mono 034_PrismServerConsole/bin/Prism.ServerConsole/Debug/Prism.ServerConsole.exe /nosplash ;;
  *) echo "usage: bash run.sh oxygen|server|console|web [port]|shell <command ...>|psm <dashboard.psm> [csv folder]" >&2; exit 2 ;;
esac
