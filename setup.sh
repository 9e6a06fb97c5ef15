#!/bin/bash
# Installs what the build, the tests and the example need, and starts a printer queue.
# The CUPS queue "PDF" (cups-pdf) stands in for a printer: Mono's printing and print preview
# need a CUPS queue, and a job printed to it lands as a PDF in $HOME/PDF.
set -e
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y mono-devel xvfb xauth cups printer-driver-cups-pdf
if lpstat -r | grep -q "not running"; then
    cupsd
fi
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
